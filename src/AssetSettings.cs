using System;
using UnityEngine;

/// <summary>
/// Asset quality by device: the profile whose minimum screen size the screen reaches (its long
/// side, in pixels) names the folder that holds the images of that quality. Loaded from the
/// Resources asset "AssetSettings"; without it three profiles High, Medium and Low apply.
/// </summary>
public class AssetSettings : SerializedSettings
{
	private const string ASSET_NAME = "AssetSettings";

	[Serializable]
	public class AssetProfile
	{
		public string ProfileName;
		public int MinScreenSize;

		public AssetProfile(string profileName, int minScreenSize)
		{
			ProfileName = profileName;
			MinScreenSize = minScreenSize;
		}
	}

	public AssetProfile[] _Profiles = new AssetProfile[]
	{
		new AssetProfile(AtlasQualitySettings.Quality.High.ToString(), 1920),
		new AssetProfile(AtlasQualitySettings.Quality.Medium.ToString(), 960),
		new AssetProfile(AtlasQualitySettings.Quality.Low.ToString(), 0)
	};

	private static AssetSettings _Instance;

	public static AssetSettings deviceProfile()
	{
		if (_Instance == null)
		{
			_Instance = createInstance<AssetSettings>("Assets/Resources", "Resources", ASSET_NAME, ".asset");
		}
		return _Instance;
	}

	/// <summary>
	/// The first profile (highest first) the screen is big enough for; null without profiles.
	/// </summary>
	public AssetProfile getAssetProfile()
	{
		int screenSize = Mathf.Max(Screen.width, Screen.height);
		for (int i = 0; i < _Profiles.Length; i++)
		{
			if (screenSize >= _Profiles[i].MinScreenSize)
			{
				return _Profiles[i];
			}
		}
		return _Profiles.Length > 0 ? _Profiles[_Profiles.Length - 1] : null;
	}
}
