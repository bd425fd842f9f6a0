/// <summary>
/// Names shared by the tutorial modules.
/// </summary>
public static class Tutorial
{
	/// <summary>The character who presents most tutorials.</summary>
	public const string TUTORIAL_NAME_EXPMELODY = TutorialInstructor.MELODY;
}
