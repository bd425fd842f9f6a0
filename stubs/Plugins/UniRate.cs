// Stand-in for the UniRate "rate this app" plug-in: it never prompts.
/// <summary>The one instance; events are accepted and no rating prompt is shown.</summary>
public class UniRate
{
	private static UniRate _Instance;

	public static UniRate Instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new UniRate();
			return _Instance;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
	}
}
