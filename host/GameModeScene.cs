using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>A level (start-and-jobs A.5).</summary>
	static void BuildGameMode()
	{
		UIRootWithCamera().SetActive(true);
	}
}
