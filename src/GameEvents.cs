/// <summary>
/// String constants used as event names for hearts, Facebook login and logout, the settings press,
/// top bar visibility, inbox load results, road block message use and scene asset completion.
/// Sharing these constants keeps senders and listeners matched on the exact spelling.
/// </summary>
public struct GameEvents 
{
	public const string ADD_HEART_EVENT = "AddHeartEvent";
	public const string REMOVE_HEART_EVENT = "RemoveHeartEvent";
    public const string FACEBOOK_CONNECT_LOGIN = "FacebookConnectLogin";
    public const string FACEBOOK_CONNECT_LOGOUT = "FacebookConnectLogout";
	public const string MENU_PRESS_SETINGS = "SettingsPressed";
    public const string SHOW_TOP_BAR = "ShowTopBar";
    public const string HIDE_TOP_BAR = "HideTopBar";
  
    public const string INBOX_LOADED = "InboxLoaded";
    public const string INBOX_NOT_LOADED = "InboxNotLoaded";
    public const string ROAD_BLOCK_MESSAGE_USED = "RoadBlockMessageUsed";

    public const string SCENE_ASSET_DONE = "SceneAssetDone";
}
