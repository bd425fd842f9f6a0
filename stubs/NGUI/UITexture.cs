// Stand-in for NGUI's UITexture (NGUI not available here).
using UnityEngine;

/// <summary>
/// A widget that shows a whole texture: keeps the texture the game sets.
/// </summary>
public class UITexture : UIWidget
{
	Texture _MainTexture;

	public Texture mainTexture { get { return _MainTexture; } set { _MainTexture = value; } }
}
