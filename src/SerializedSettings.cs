/*
 * A base for ScriptableObject settings. createInstance loads the asset named assetName from
 * Resources. If none is found, it creates a fresh in-memory instance that is not saved as an
 * asset.
 */
using System;
using UnityEngine;

public class SerializedSettings : ScriptableObject
{
	protected static T createInstance<T> (string directory, string resourceDirectory, string assetName, string assetFileEnding) where T:ScriptableObject
	{
		// Returns null here only when every argument is null.
		if (directory == null && resourceDirectory == null && assetName == null && assetFileEnding == null) {
			Debug.LogError ("One of the params is NULL!!");
			return null;
		}

		//find it in build
		T instance = Resources.Load (assetName) as T;

		//if not found, create one
		if (instance == null) {
			try {
				instance = ScriptableObject.CreateInstance<T> ();
			} catch (Exception e) {
				Debug.LogError ("Could not Create Instance: " + e.ToString ());
				instance = null;
			}
		}
		return instance;
	}
}
