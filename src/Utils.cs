using System;
using UnityEngine;

/// <summary>
/// Shared helpers: DateTime values in PlayerPrefs, cheap activation toggles, sine and cosine from a
/// table, and prefab instances under a parent.
/// </summary>
public static class Utils
{
	private const int SIN_TABLE_SIZE = 1024;
	private const float TWO_PI = (float)(Math.PI * 2.0);
	private static float[] _SinTable;

	/// <summary>
	/// Stores the value with ToBinary, so FromBinary gives back the same time and kind.
	/// </summary>
	public static void saveDateTime(string key, DateTime when)
	{
		PlayerPrefs.SetString(key, when.ToBinary().ToString());
	}

	/// <summary>
	/// False when nothing (or something unreadable) is stored under the key.
	/// </summary>
	public static bool loadDateTime(string key, out DateTime time)
	{
		time = new DateTime();
		string stored = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(stored))
		{
			return false;
		}
		try
		{
			time = DateTime.FromBinary(Convert.ToInt64(stored));
			return true;
		}
		catch (FormatException e)
		{
			Debug.LogError(e + ". ID: " + key + " as String " + stored);
		}
		catch (ArgumentException e)
		{
			Debug.LogError(e + ". ID: " + key + " as String " + stored);
		}
		return false;
	}

	/// <summary>
	/// SetActive only when the state changes.
	/// </summary>
	public static void GameObjectActive(ref GameObject go, bool active)
	{
		if (go != null && go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	public static float fastSin(float radians)
	{
		if (_SinTable == null)
		{
			_SinTable = new float[SIN_TABLE_SIZE];
			for (int i = 0; i < SIN_TABLE_SIZE; i++)
			{
				_SinTable[i] = Mathf.Sin(i * TWO_PI / SIN_TABLE_SIZE);
			}
		}
		float turns = radians / TWO_PI;
		turns -= (float)Math.Floor(turns);
		return _SinTable[(int)(turns * SIN_TABLE_SIZE) % SIN_TABLE_SIZE];
	}

	public static float fastCos(float radians)
	{
		return fastSin(radians + TWO_PI * 0.25f);
	}

	/// <summary>
	/// An instance of the Resources prefab under the parent, at its origin and unit scale.
	/// </summary>
	public static GameObject instantiatePrefabToParent(string resourcePath, GameObject parent)
	{
		GameObject instance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(resourcePath)) as GameObject;
		instance.transform.parent = parent.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		return instance;
	}
}
