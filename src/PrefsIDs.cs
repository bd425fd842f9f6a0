/// <summary>
/// Holds string key constants for player identity, login state, config version, hearts, roadblocks,
/// level progress, friends map data, app pause and close state, cheats and promo counters, so every
/// caller spells each key the same way.
/// </summary>
public class PrefsIDs
{
	public const string PLAYER_GUID = "PLAYER_GUID";
	public const string PLAYER_UID = "PlayerUid";
	public const string PLAYER_PASSWORD = "PlayerPassword";
    public const string FACEBOOK_ID = "FacebookId";
	public const string OLD_FACEBOOK_ID = "OldFacebookId";
	public const string LOGOUT = "Logout";

	public const string PREFS_GAME_INITIALIZED = "game_initialized";

	public const string PREFS_CONFIG_VERSION_NUMBER = "game_config_version_number";

	//HEARTS
	public const string PREFS_HEART_AMOUNT = "player_heart_amount";
	public const string PREFS_HEART_AMOUNT_FULL = "player_heart_amount_full";
	public const string PREFS_HEART_LOST_TIMESTAMP = "player_heart_timeStamp";
	public const string PREFS_HEART_IS_REGENERATING = "player_heart_regenartion_state";

	//LOCKS
	public const string PREFS_ROADBLOCK_STATUS_ = "roadBlock_Active_";
	public const string PREFS_ROADBLOCK_RELEASE_TIMESTAMP_ = "roadBlock_Time_Remaining_";
	public const string PREFS_ROADBLOCK_HELPERS = "RoadBlockHelpers";

	public const string LEVEL_PROGRESSION = "LevelProgression";
	public const string LEVEL_HIGHSCORE = "LevelHighScore";
	public const string LEVEL_SCORES_NOT_SAVED_TO_SERVER = "LevelNotSavedToServer";

	public const string FRIENDS_MAP_DATA = "FriendsMapData";

	public const string APPLICATION_CLOSED_DURING_GAME = "App_closed_during_game";
	public const string APPLICATION_PAUSED_TIMESTAMP = "App_paused_timestamp";

	//CHEATS
	public const string CHEATS_USED = "CHEATS_USED";
	public const string TIMES_ARRIVED_TO_MAP = "MapTimes";
	public const string TIMES_CONNECT_REWARD_GIVEN = "ConnectRewardGiven";

	public const string TIMES_PROMO_SHOWN = "PromoShown";
	public const string START_GOLD_ADDED_AMOUNT = "StartGoldAddedAmount";

	/// <summary>
	/// Here the trailing underscore is only in the constant's name and not in its value; the same
	/// holds for the help pack key below.
	/// </summary>
	public const string LEVEL_FAIL_ = "LevelFailed";

	public const string LEVEL_HELP_PACK_COUNT_ = "LevelHelpPackCount";
}
