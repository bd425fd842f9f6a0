using UnityEngine;

/// <summary>
/// Marker in the Map scene: its height is the top end of the map camera's scroll.
/// </summary>
public class TopLimit : MonoBehaviour
{
}
