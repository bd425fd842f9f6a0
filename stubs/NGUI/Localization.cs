// Stand-in for NGUI's Localization (NGUI not available here).

/// <summary>
/// NGUI's text table; the game's own TextManager holds the texts, so there are no known languages.
/// </summary>
public static class Localization
{
	static string _Language = "English";

	public static string[] knownLanguages
	{
		get { return null; }
	}

	public static string language
	{
		get { return _Language; }
		set { _Language = value; }
	}
}
