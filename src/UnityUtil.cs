using UnityEngine;

/// <summary>
/// Small scene helpers.
/// </summary>
public static class UnityUtil
{
	/// <summary>
	/// The first active component of the type in the loaded scenes, or null.
	/// </summary>
	public static T findInstanceOfType<T>() where T : Component
	{
		return Object.FindObjectOfType<T>();
	}
}
