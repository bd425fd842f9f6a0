using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>The map (start-and-jobs A.5).</summary>
	static void BuildMap()
	{
		UIRootWithCamera().SetActive(true);
	}
}
