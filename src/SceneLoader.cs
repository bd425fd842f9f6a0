/*
 * Runs each scene change as a chain. LoadScene decides whether to show the loading screen, and
 * showLoadingInternal fades it in with a Tweener that Update advances. fadedInReady starts the
 * async load, and a checker coroutine lets the scene activate once loading is nearly done and the
 * minimum time has passed. OnLevelWasLoaded sets a flag that Update turns into a fade out, unless
 * assets registered through AddSceneAsset are still pending. Most state is static and the single
 * instance survives loads, so Awake must run before LoadScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour
{
	private const float FADE_IN_DURATION = 0.5f;
	private const float FADE_OUT_DURATION = 0.4f;
	private static readonly Vector3 DARKEN_PCT = Vector3.one;
	public float _TiempoMinLoading = 0.0f;		//timepo minimo de loadign en segundos
	public GameObject _LoadingScreenObj;	
	static AsyncOperation _AsyncLoadingOperation;
	float _Alpha;
	Tweener _FadeTween;
	static bool _FadeActive;
	static bool _isLoading = false;
	static bool _FirstTime = true;
	static bool _OnLevelWasLoaded = false;
	static string _SceneToLoad;
	static bool _DrawLoadingScreen;
	static bool _DynamicSceneAssetBlock;
	static bool _IsIntro = false;
	static List<string> SceneLoadingAssets = new List<string>();
	/// <summary>
	/// Keys are the current scene name followed by the target, so going from Map to GameMode looks
	/// up MapGameMode; a missing key reads as false and no loading screen is shown. The capacity of
	/// 3 is only an initial size.
	/// </summary>
	Dictionary<string, bool> _LoadingConfig;
	public CutscenesConfig _Cutscenes;
	
	float tiempoMinLoadingCounter = 0;
	UIPanel loadingScreenPanel;
	LoadingScreen loadingScreen;
	WaitForSeconds waitForSecondsCoroutine;
	IEnumerator loadAsyncCheckerCoroutine;


	private static SceneLoader _Instance;
	public static SceneLoader Instance{
		get{return _Instance;}
	}

	public static bool IsLoading{
		get{return _isLoading;}
	}

	public static bool FadeActive{
		get{return _FadeActive;}
	}

	public Dictionary<string,bool> LoadingConfig{
		get{return _LoadingConfig;}
	}

	void Awake(){
		_Instance = this;
		_LoadingConfig = new Dictionary<string, bool> (3);
		_LoadingConfig.Add ("MapMap", true);
		_LoadingConfig.Add ("MapGameMode", true);
		_LoadingConfig.Add ("GameModeMap", true);
		_LoadingConfig.Add ("MapCutscene2", true);
		_LoadingConfig.Add ("MapCutscene3", true);
		_LoadingConfig.Add ("GameModeCutscene2", true);
		_LoadingConfig.Add ("GameModeCutscene3", true);
		_LoadingConfig.Add ("Cutscene1Map", true);
		_LoadingConfig.Add ("Cutscene1GameMode", true);
		_LoadingConfig.Add ("Cutscene2GameMode", true);
		_LoadingConfig.Add ("Cutscene3GameMode", true);
		loadingScreenPanel =_LoadingScreenObj.GetComponent<UIPanel> ();
		loadingScreen = _LoadingScreenObj.GetComponent<LoadingScreen> ();
		DontDestroyOnLoad (this);
	}
	
	public void FinalizarIntro(){
		_IsIntro = false;
	}

	#region Load Functions
	
	/// <summary>
	/// Calling this function will fade the screen to black, 
	/// load the new level, and then fade it back to normal
	/// </summary>
	public static void LoadScene(string name, bool isintro = false, bool containsDynamicAssets = false){
		
		_DynamicSceneAssetBlock = containsDynamicAssets;
		_IsIntro = isintro;
		Instance.LoadingConfig.TryGetValue (Application.loadedLevelName + name, out _DrawLoadingScreen);
		// The first load and intro loads never show the loading screen, whatever the table says.
		_DrawLoadingScreen &= !_FirstTime && !_IsIntro;
		
		GeneralManager.instance.storeTopPanel();
		
		Instance.loadSceneInternal (name);
	}
	
	void loadSceneInternal(string sceneName){
		//make sure someone doesn't try and load a scene when there is no scene name
		if(string.IsNullOrEmpty(sceneName)){
			Debug.LogError("Could not load scene with NULL or empty string name");
		}
		// fadedOutReady disables this object, so it is re-enabled here; Update and the coroutines
		// only run while it is active.
		gameObject.SetActive (true);
		PopupManager.instance.closeAllPopupsImmediate();

		//store the scene that we are going to
		_SceneToLoad = sceneName;
		_OnLevelWasLoaded = false;
		
		resetTiempoMinLoadingCounter ();
		
		showLoadingInternal ();
	}
	
	void resetTiempoMinLoadingCounter ()
	{
		// On the first load, or with no screen to show, the minimum time is dropped so activation
		// is not held back.
		tiempoMinLoadingCounter = _TiempoMinLoading;
		if (_FirstTime || !_DrawLoadingScreen) {
			tiempoMinLoadingCounter = 0;
		}
	}

	void showLoadingInternal(){

		//setup the loading screen as being active
		_isLoading = true;
		
		setupLoadingScreen();
		
		//inform scene loader that we are loading a level - will be used for the fade
		//if the app is running for the first time, then don't fade
		if (_FirstTime || !_DrawLoadingScreen) {

			_Alpha = 1;
			fadedInReady ();
		}
		else {
			//otherwise we do want to fade the screen to black
			_Alpha = 0;
			
			_FadeTween = new Tweener();
			_FadeTween.easeFromTo(Vector3.zero, DARKEN_PCT, 
				FADE_IN_DURATION, Easing.Linear, fadedInReady);
			_FadeActive = true;
		}
	}

	void setupLoadingScreen ()
	{
		loadingScreen.SetActive(_DrawLoadingScreen);
		if (_DrawLoadingScreen) {
			loadingScreen.Relocate();
			// OnLevelWasLoaded runs this method again; the flag limits SetupContent to the first
			// call, so the second only repositions the screen.
			if (!_OnLevelWasLoaded) {
				loadingScreen.SetupContent();
			}
		}
	}
	
	void fadedInReady()
	{
		//when we have finished fading in, load the new level
		loadLevel();
	}
	
	void loadLevel()
	{
		TutorialManager.clean ();
		_isLoading = true;
		waitForSecondsCoroutine = new WaitForSeconds (0.2f);
		loadAsyncCheckerCoroutine = LoadAsyncCheckerCoroutine ();
		StartCoroutine (loadAsyncCheckerCoroutine);
		StartCoroutine (StartLoadingAsync ());
		
		//reset first time flag
		_FirstTime = false;
	}

	#region Load Async

	IEnumerator StartLoadingAsync(){

		Debug.Log ("Start Loading Async. Scene: " + _SceneToLoad);
		if ("GameMode".Equals (_SceneToLoad)) {
			// Leaving Map for GameMode when the next level (levelIDToStart + 1) is in the cutscene
			// list swaps the target for that cutscene's scene; since _SceneToLoad changes,
			// fadedOutReady then leaves the top panel shown.
			int nivel = GeneralManager.instance.levelIDToStart + 1;
			CutscenesConfig cut = CutscenesConfig.instance;
			if (cut._CutscenesLevels.Contains(nivel) && "Map".Equals(Application.loadedLevelName)){
				_SceneToLoad =cut._Cutscenes[cut._CutscenesLevels.IndexOf(nivel)]._Scene; 
				
			}
		}
		_AsyncLoadingOperation = Application.LoadLevelAsync (_SceneToLoad);
		// While activation is held back, Unity stops progress at 0.9, so the checker's 0.8
		// threshold means loading is done apart from activation.
		_AsyncLoadingOperation.allowSceneActivation = false;
		yield return _AsyncLoadingOperation;
		Debug.Log ("Finished Loading Async. Scene: " + _SceneToLoad);
	}

	IEnumerator LoadAsyncCheckerCoroutine(){

		while (true) {
			if (_AsyncLoadingOperation != null) {
				// Activation is allowed only once progress passes 0.8, the minimum time has run
				// out and the load is not an intro; an intro keeps being polled every 0.2 s until
				// FinalizarIntro clears the flag.
				if (_AsyncLoadingOperation.progress > 0.8f && _isLoading && tiempoMinLoadingCounter <= 0) {
					
					if (!_IsIntro) {
						
						_AsyncLoadingOperation.allowSceneActivation = true;
						_isLoading = false;
						_AsyncLoadingOperation = null;
					}
				} else {
					_AsyncLoadingOperation.allowSceneActivation = false;
				}
			}
			
			if (_isLoading) {
				yield return waitForSecondsCoroutine;
			} else {
				StopCoroutine(loadAsyncCheckerCoroutine);
				yield return null;
				break;
			}
		}
	}

	#endregion

	#endregion

	void Update()
	{
		tiempoMinLoadingCounter -= Time.deltaTime;
		
		if (_FadeTween != null && _FadeTween.animating)
		{
			//update the fader
			_FadeTween.update(true);
			
			//get the progression from the fader
			_Alpha = _FadeTween.progression.x;
			
			//apply the new colour
			loadingScreenPanel.alpha = _Alpha;
		}
		
		// A pending dynamic-asset block defers the fade out; the flag stays set, so the fade
		// starts on the first frame after SceneAssetDone lifts the block.
		if (_OnLevelWasLoaded && !_DynamicSceneAssetBlock)
		{	
			_OnLevelWasLoaded = false;
			hideLoadingInternal();
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		FacebookConnectHandler.resetNativeDialogFlag();
		
		PopupManager.instance.clearOnLevelChange();
		
		_OnLevelWasLoaded = true;
		GeneralManager.instance.levelLoaded (false);
		setupLoadingScreen();
	}

	void fadedOutReady()
	{
		gameObject.SetActive (false);
		loadingScreen.SetActive(false);
		
		GeneralManager.instance.levelLoaded (true);
		_FadeActive = false;
		
		if ("GameMode".Equals(_SceneToLoad))
			GeneralManager.instance.topPanel.hide();
	}
	
	//Fades the screen from black back to unblack
	void hideLoadingInternal()
	{
		_FadeTween = new Tweener();
		
		_FadeTween.easeFromTo(DARKEN_PCT, Vector3.zero, 
			FADE_OUT_DURATION, Easing.Linear, fadedOutReady);
	}

	public static void AddSceneAsset(EventDispatcher eventDispatcher){
		eventDispatcher.addEventListener ("SceneAssetDone", SceneAssetDone);
		// Assets are tracked by object name, and List.Remove drops one entry per call, so two
		// dispatchers with the same name each need their own done event.
		SceneLoadingAssets.Add (eventDispatcher.name);
		Debug.Log ("Added Scene Asset: " + eventDispatcher.name);
	}

	public static void SceneAssetDone(IBaseEvent baseEvent){
		
		EventDispatcher eventDispatcher = baseEvent.target.GetComponent<EventDispatcher>();
		Debug.Log ("Competed Scene Asset: " + eventDispatcher.name);
		SceneLoadingAssets.Remove (eventDispatcher.name);

		// The block is lifted only when the list is empty; done events arriving while no block is
		// active still shrink the list.
		if (_DynamicSceneAssetBlock && SceneLoadingAssets.Count <= 0) {
			_DynamicSceneAssetBlock = false;
			SceneLoadingAssets = new List<string> ();
		}
	}

	public static void HideLoading(){
		Instance.hideLoadingInternal ();
	}

	public static void ReloadScene(){
		
		LoadingScreen.resetCurrentTier ();
		// Current and target scene are the same, so the config key is the name twice, such as
		// MapMap.
		LoadScene(Application.loadedLevelName);
	}

}
