/*
 * Developer debug switches read from the Resources asset "local-settings". They are loaded once,
 * when the static Instance is first initialized. Each bool getter returns null when its key is
 * missing or isn't "true" or "false", so callers can tell unset from false. The level getters
 * return -1 when unset or unparseable. Changes to the file are seen only after LoadFile is called
 * on Instance.
 */
using UnityEngine;

namespace Settings
{
	public class LocalSettings : GameProperties
	{
		private const string KeyCheatProgressionToLevel = "debug.cheatprogressiontolevel";	
		private const string KeyDisableTutorials = "debug.disabletutorials";
        private const string KeyHintChorus = "debug.hintChorus";
        private const string KeyDisablePreGamePopup = "debug.disablepregamepopup";
		private const string KeyStraightToLevelOn = "debug.straighttolevelon";
		private const string KeyStraightToLevel = "debug.straighttolevel";
		private const string KeyToMapEvenOnFirstLaunch = "debug.tomapevenonfirstlaunch";
		private const string KeyDelPrefsOnStart = "debug.delprefsonstart";
		private const string KeyNoAudio = "debug.noaudio";
		private const string KeyGenericAudio = "debug.genericaudio";
		private const string KeyAirPlaneModeEditor = "debug.airplanemodeeditor";
		private const string KeyBuildDirectory = "build.directory";

        /// <summary>
        /// The file is read in the constructor through the base class, when the static field is
        /// initialized.
        /// </summary>
        public static readonly LocalSettings Instance = new LocalSettings();

		public LocalSettings() : base("local-settings")
		{
		}

		/// <summary>
		/// -1 means no cheat level is set.
		/// </summary>
		public int GetCheatProgressionToLevel() { return GetIntProperty(KeyCheatProgressionToLevel, -1); }

		public bool? GetDisableTutorialsValue() { return GetBoolProperty(KeyDisableTutorials); }
        public bool? GetHintChorusValue() { return GetBoolProperty(KeyHintChorus); }
        public bool? GetDisablePreGamePopupValue() { return GetBoolProperty(KeyDisablePreGamePopup); }
		public bool? GetStraightToLevelOnValue() { return GetBoolProperty(KeyStraightToLevelOn); }
		/// <summary>
		/// -1 means no target level is set; GetStraightToLevelOnValue is the separate switch.
		/// </summary>
		public int GetKeyStraightToLevel() { return GetIntProperty(KeyStraightToLevel, -1); }
		public bool? GetKeyToMapEvenOnFirstLaunchValue() { return GetBoolProperty(KeyToMapEvenOnFirstLaunch); }
		public bool? GetKeyDelPrefsOnStartValue() { return GetBoolProperty(KeyDelPrefsOnStart); }
		public bool? GetKeyNoAudioValue() { return GetBoolProperty(KeyNoAudio); }
		public bool? GetKeyGenericAudioValue() { return GetBoolProperty(KeyGenericAudio); }
		public bool? GetKeyAirPlaneModeEditorValue() { return GetBoolProperty(KeyAirPlaneModeEditor); }

		/// <summary>
		/// Returns null when the key is absent.
		/// </summary>
		public string GetBuildDirectory() { return GetStringProperty(KeyBuildDirectory); }
	}
}
