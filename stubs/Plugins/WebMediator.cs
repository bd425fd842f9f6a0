// Stand-in for the WebMediator in-app web view plug-in: no web view is shown.
/// <summary>Keeps whether it was installed; shows nothing (the page asked for is logged).</summary>
public static class WebMediator
{
	private static bool _Installed;

	public static bool IsInstalled()
	{
		return _Installed;
	}

	public static void Install()
	{
		_Installed = true;
	}

	public static void LoadUrl(string url)
	{
		UnityEngine.Debug.Log("WebMediator: page " + url);
	}

	public static void Show()
	{
	}

	public static void Hide()
	{
	}
}
