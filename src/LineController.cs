using UnityEngine;

/// <summary>
/// One segment of the line drawn between chained tiles (the line prefab, pooled by ConnectLine).
/// ConnectLine tints toTint in the chain colour and toTintWithAlpha in the same colour, see-through.
/// </summary>
public class LineController : MonoBehaviour
{
	public UIWidget[] toTint = new UIWidget[0];
	public UIWidget[] toTintWithAlpha = new UIWidget[0];
}
