/// <summary>
/// The orders in which the tiles appear at the start of a level (GameConnect.LoadFlow sorts by
/// them). The two-word flows send the special tiles one way and the plain tiles back the other.
/// </summary>
public static class TileFlowType
{
	public const string CENTER = "center";
	public const string BORDER = "border";
	public const string BOTTOM = "bottom";
	public const string TOP = "top";
	public const string LEFT = "left";
	public const string RIGHT = "right";
	public const string BOTTOM_TOP = "bottomTop";
	public const string TOP_BOTTOM = "topBottom";
	public const string LEFT_RIGHT = "leftRight";
	public const string RIGHT_LEFT = "rightLeft";

	public const string DEFAULT = CENTER;

	static readonly string[] ALL = new string[]
	{
		CENTER, BORDER, BOTTOM, TOP, LEFT, RIGHT, BOTTOM_TOP, TOP_BOTTOM, LEFT_RIGHT, RIGHT_LEFT
	};

	/// <summary>
	/// Returns the known flow the level names, matched without regard to case or surrounding
	/// spaces, or DEFAULT when the level names none or an unknown one.
	/// </summary>
	public static string GetValidTileFlow(string tileFlow)
	{
		if(!string.IsNullOrEmpty(tileFlow))
		{
			string wanted = tileFlow.Trim();
			for(int i = 0; i < ALL.Length; ++i)
			{
				if(string.Equals(ALL[i], wanted, System.StringComparison.OrdinalIgnoreCase))
				{
					return ALL[i];
				}
			}
		}

		return DEFAULT;
	}
}
