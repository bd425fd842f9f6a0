/*
 * Holds music and sound-effect switches saved in PlayerPrefs, with an external mute that overrides
 * both; load reads the saved values, defaulting to on when none are stored.
 */
using UnityEngine;

public static class GameSettings
{
	public const string MUSICON_KEY = "musicon";
	public const string SFXON_KEY = "sfxon";

	private static bool _MuteForExternalReasons = false;

	private static bool _MusicOn;

	public static bool MusicOn
	{
		get
		{
			return _MusicOn && !_MuteForExternalReasons;
		}
		set
		{
			// While externally muted, setters ignore writes, so nothing is stored or played.
			if(_MuteForExternalReasons)
			{
				return;
			}

			_MusicOn = value;
			
			if (value == true)
			{
				AudioManager.MusicOn();
			}
			else
			{
				AudioManager.MusicOff();
			}
			
			
			PlayerPrefs.SetInt(MUSICON_KEY, _MusicOn ? 1 : 0);
			setMusicState();
		}
	}

	private static bool _SFXOn;
	public static bool SFXOn
	{
		get
		{
			return _SFXOn && !_MuteForExternalReasons;
		}
		set
		{
			if(_MuteForExternalReasons)
			{
				return;
			}

			_SFXOn = value;
			
			PlayerPrefs.SetInt (SFXON_KEY, _SFXOn ? 1 : 0);
		}
	}

	public static bool muteExternalReasons
	{
		set
		{
			_MuteForExternalReasons = value;
			setMusicState();
		}
	}

	private static void setMusicState()
	{
		// Sends 0 whenever muted externally or music is off, e.g. external mute with music on
		// still sends 0.
		AudioManager.setMusicState(_MuteForExternalReasons || !_MusicOn ? 0 : 1);//0 = off, 1 = on, 2 = pause
	}

	public static void load()
	{
		_MusicOn = PlayerPrefs.GetInt(MUSICON_KEY, 1) == 1;
		_SFXOn = PlayerPrefs.GetInt (SFXON_KEY, 1) == 1;
	}
}
