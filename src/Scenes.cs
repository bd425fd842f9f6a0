/// <summary>
/// Holds the scene names that PopupManager and ScreenSizer compare with Application.loadedLevelName
/// to choose scene-specific UI behaviour.
/// </summary>
public class Scenes {
    public const string NETWORK = "Network";
    public const string LOADER = "Loader";
    public const string INITIAL_LOAD = "InitialLoad";
    public const string SCENE_MAP = "Map";
    public const string SCENE_GAME = "GameMode";
    public const string SCENE_ANIMATIONS = "AnimationViewer";
    public const string SCENE_CUTSCENE1 = "Cutscene1";
    public const string SCENE_CUTSCENE2 = "Cutscene2";
    public const string SCENE_CUTSCENE3 = "Cutscene3";
    public const string SCENE_NGUI = "NGUIScene";
}
