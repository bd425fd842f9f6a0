/*
 * Reads per-build profile values such as the API version, store keystore and app ids as raw
 * strings from the Resources asset "profile-settings". Each getter returns null for a missing key.
 * ReloadFile re-reads the asset, dropping the earlier values.
 */
using UnityEngine;

namespace Settings
{
	public class ProfileSettings : GameProperties
	{
		private const string KeyApiVersion = "api.version";
		private const string KeyStore = "game.keystore";
		private const string KeyFBAppLinkURL = "fb.applinkurl";
		private const string KeyGCMProjectNumber = "android.gcm.projectnumber";
		private const string KeyAppFlyerDevKey = "appflyer.devkey";
		private const string KeyAppStoreAppId = "appstore.appid";
        
        public static readonly ProfileSettings Instance = new ProfileSettings();

		public ProfileSettings() : base("profile-settings")
		{
		}

		public void ReloadFile()
		{
			LoadFile();
		}

		public string GetAppStoreAppId()
		{
			return GetStringProperty(KeyAppStoreAppId);
		}
		public string GetAppFlyerDevKey()
		{
			return GetStringProperty(KeyAppFlyerDevKey);
		}
		public string GetGCMProjectNumber()
		{
			return GetStringProperty(KeyGCMProjectNumber);
		}
		public string GetApiVersion()
		{
			return GetStringProperty(KeyApiVersion);
		}

		public string GetKeyStore()
		{
			var value = GetStringProperty(KeyStore);
			return value;
		}

		public string GetFBAppLinkURL()
		{
			var value = GetStringProperty(KeyFBAppLinkURL);
			return value;
		}
	}
}
