// Stand-in for NGUI's UIAtlas (NGUI not available here).
using UnityEngine;

/// <summary>
/// A sprite atlas; the game only loads it and hands it to sprites, so it holds nothing.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}
