// Stand-in for NGUI's UISprite (NGUI not available here).

/// <summary>
/// A sprite widget: keeps the sprite name and atlas the game sets (the host prints the name).
/// </summary>
public class UISprite : UIWidget
{
	string _SpriteName;
	UIAtlas _Atlas;

	public string spriteName { get { return _SpriteName; } set { _SpriteName = value; } }
	public UIAtlas atlas { get { return _Atlas; } set { _Atlas = value; } }
}
