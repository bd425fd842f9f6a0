/// <summary>
/// Keeps a stack of open popups, each created from a Resources prefab, and treats the last list
/// entry as the front popup. openPopup adds an entry and gives it a draw depth ADDED_DEPTH above
/// the deepest open popup. It then marks the popup below it as background, or disables the scene's
/// view if it is the first popup, and fetches one shared modal fade from GamePlayPool, which Update
/// tweens in. The close methods remove entries and promote the new front popup. When the list
/// empties, lastPopupOutOfScreen resets the depth, returns the fade to the pool and re-enables the
/// view. One banner is tracked separately, and access goes through the instance singleton.
/// </summary>
public class PopupManager : UnityEngine.MonoBehaviour {
    // --------------------------------------------------------
    // POPUP RESOURCES CONTENT    
    // --------------------------------------------------------
    private const string RESOURCE_FOLDER = "Popups/";
    
    // name of the prefabs
    public const string POPUP_SETTINGS = "Popups/SettingsPopup";
    public const string POPUP_INBOX = "Popups/InboxPopup";
    public const string POPUP_PRE_GAME = "Popups/PreGamePopup";
    public const string POPUP_POST_GAME = "Popups/PostGamePopupWin";
    public const string POPUP_SHOP_HC = "Popups/HCShopPopup";
    public const string POPUP_SHOP_SC = "Popups/SCShopPopup";
    public const string POPUP_ROADBLOCK = "Popups/RoadBlockPopup";
    public const string POPUP_CONFIRM_XC = "Popups/ConfirmXCPopup";
    public const string POPUP_CONFIRM_ITEM = "Popups/ConfirmItemPopup";
    public const string POPUP_QUIT_LEVEL = "Popups/QuitLevelPopup";
    public const string POPUP_QUIT_GAME = "Popups/QuitGamePopup";
    public const string POPUP_GET_HEARTS = "Popups/GetHeartsPopup";
    public const string POPUP_GET_HEARTS_VIDEO = "Popups/GetHeartsWithVideoPopup";
    public const string POPUP_DAILY_REWARD = "Popups/DailyRewardPopup";
    public const string POPUP_PROGRESS_REWARD = "Popups/ProgressRewardPopup";
    public const string POPUP_BOOSTER_REMIND = "Popups/BoosterReminderPopup";
    public const string POPUP_STARTER_PACK = "Popups/StarterPackPopup";
    public const string POPUP_PROMO = "Popups/PromoPopup";
    public const string POPUP_CONFIRM_HELPER_CANCEL = "Popups/ConfirmHelperCancelPopup";
    public const string POPUP_HELP_PACK = "Popups/HelpPackPopup";
    public const string POPUP_LANGUAGE = "Popups/LanguagePopup"; 
    public const string HELP_LANGUAGE = "Popups/HelpPopup";
    public const string POPUP_FEATURECHARACTER = "Popups/FeaturedCharacterScreen";
    
    // banners
    public const string BANNER_GOALS = "Popups/BannerGoals";
    public const string BANNER_WITH_TEXT = "Popups/BannerWithText";
    public const string BANNER_WITH_GRAPHIC_TEXT = "Popups/BannerWithGraphicText";
    public const string BANNER_SHUFFLE = "Popups/BannerShuffle";
    public const string BANNER_GRANDE_FINAL = "Popups/BannerGrandFinale";
    public const string POPUP_OUT_OF_MOVES = "Popups/OutOfMovesPopup";
    
    public const string POPUP_NO_CONNECTION = "Popups/NoInternetConnectionPopup";
    public const string POPUP_DISCONNECT = "Popups/DisconnectPopup";
    public const string POPUP_FAILED_TO_CONNECT = "Popups/FailedToFacebookConnectPopup";
    public const string POPUP_CANT_DAILY_REWARD = "Popups/CantDailyRewardPopup";
    public const string POPUP_SPAM_CONNECT = "Popups/ConnectSpamPopup";
    public const string POPUP_SPAM_INVITE = "Popups/InviteSpamPopup";
    public const string POPUP_SPAM_CONNECT_HEART = "Popups/FBConnectForHeartsSpamPopup";
    public const string POPUP_SPAM_REQUEST_HEART = "Popups/FBRequestHeartsSpamPopup";
    public const string POPUP_CLIENT_VERION_ERROR = "Popups/ClientVersionErrorPopup";
    public const string POPUP_INVITE = "Popups/InvitePopup";
    public const string POPUP_HEART_SENDING = "Popups/HeartSendingPopup";
    public const string POPUP_HEART_SENDING_NO_CONNECTION = "Popups/HeartSendingNoConnectionPopup";
    
    
    
    public UIAtlas fadeSpriteAtlas;
    public string fadeSpriteName = "dark_background_01";
    
    // graphic values
    public const float TRANSITION_DURATION 	= 0.5f;	// 500ms
    public const int ADDED_DEPTH = 4; // the default next depth: current depth + ADDED_DEPTH
    private const int START_DEPTH = 4; //the starting depth (normally) of the game
    
    /// <summary>
    /// Ordered bottom to top: the last entry is the front popup, which is what isCurrent,
    /// getCurrent and the parameterless closePopupImmediate act on.
    /// </summary>
    private System.Collections.Generic.List<PopupBase> _Popups;
    
    // fade modal
    protected float _FadeMaxAlpha;
    protected UnityEngine.GameObject _FadeHolder;
    protected UISprite _Fade;
    /// <summary>
    /// Stepped only in Update, so the fade alpha moves only while this component updates.
    /// </summary>
    protected Tweener _FadeTween;

    // banner
    private BannerBase _Banner;

    /// <summary>
    /// Static, so it is shared by every PopupManager and survives scene loads; it holds the depth
    /// of the newest popup and drops back to START_DEPTH when the last popup leaves.
    /// </summary>
    private static int _OngoingDepth = 4;
    public static int ongoingDepth
    {
        get { return PopupManager._OngoingDepth; }
    }

    /// <summary>
    /// With one popup open at depth 8, this gives 8 - 4 = 4.
    /// </summary>
    public static int ongoingDepthRelative
    {
        get { return PopupManager._OngoingDepth - START_DEPTH; }
    }

	// singleton
    private static PopupManager _Instance;
    /// <summary>
    /// Once set, the instance getter stops searching the scene and returns the destroyed reference,
    /// which Unity compares equal to null.
    /// </summary>
    private static bool destroyed = false;
    
    public System.Collections.Generic.List<PopupBase> Popups
    {
        get { return _Popups; }
    }
    
    public BannerBase Banner
    {
        get { return _Banner; }
    }
    
    /// <summary>
    /// Only the first PopupManager to wake registers itself and creates the list; a later one does
    /// not replace it.
    /// </summary>
    public void Awake()
    {
        if(_Instance == null)
        {
            _Instance = this;
            init ();
        }
    }

    public void OnDestroy()
    {
        destroyed = true;
    }
    
	/// <summary>
	/// If something asks for the instance before Awake has run, the object is found and initialised
	/// here; its own Awake then sees _Instance already set and skips init, so the list is created
	/// once.
	/// </summary>
	public static PopupManager instance
	{
		get 
		{
			if(!_Instance && !destroyed)
			{
				_Instance = UnityEngine.Object.FindObjectOfType<PopupManager>();
				
				if(!_Instance)
				{
					UnityEngine.Debug.LogError("Missing PopupManager Singleton");
				}
                else
                {
                    _Instance.init();
                }
			}
			return _Instance;
		}
	}

	// let's go!
	private void init()
	{
        _Popups					= new System.Collections.Generic.List<PopupBase>();
	}
	
    private void Update()
    {
        // The tween eases a Vector3 whose components are all equal, so its x component alone
        // carries the alpha.
        if(_FadeTween != null && _FadeTween.animating && _Fade != null)
        {        	
            _FadeTween.update();
            _Fade.alpha = _FadeTween.progression.x;
        }
    }
    
    /// <summary>
    /// Fetches the modal holder from the pool only when none is held, and starts it transparent
    /// after recording its prefab alpha as the maximum. Every call moves the panel one depth below
    /// the given depth so it sits just under the new popup. The return value is true only when the
    /// fade was just created, so the caller starts a fade-in only for the first popup.
    /// </summary>
    protected bool makeFade(int depth)
    {
        bool created		= false;
        
         // create the modal fade
        if(_Fade == null)
        {
            _FadeHolder = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.MODAL);
            _FadeHolder.transform.parent = GlobalScope.UICamera.transform;
        	
            _Fade = _FadeHolder.GetComponentInChildren<UISprite>();
            _Fade.transform.localScale = UnityEngine.Vector3.one;
            _FadeMaxAlpha = _Fade.alpha;
            _Fade.alpha = 0f;
            
            created = true;
        }
        _FadeHolder.GetComponent<UIPanel>().depth = depth - 1;
        
        return created;
    }
    
    /// <summary>
    /// Takes focus from the running game, instantiates the prefab under the UI parent, registers
    /// it, assigns its depth, and then backgrounds the popup beneath it or disables the scene view.
    /// The prefab must carry a T component, because the rest of the method works on it.
    /// </summary>
    public T openPopup<T>(string prefabName) where T : PopupBase
    {
        if(GameManager.instance != null && GameManager.instance.game != null)
			GameManager.instance.game.onFocus(false);

		//if it is preloaded
		UnityEngine.GameObject prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>(prefabName);
		string gameObjectName = prefab.name;
		//now create an instance
		prefab = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
		// Instantiate gives the copy a "(Clone)" suffix; restoring the asset name keeps the object
		// named like the prefab.
		prefab.name = gameObjectName;
        prefab.transform.parent = GeneralManager.GetUIParent();
        
        T clase = (T)prefab.GetComponent<T>();
        
        // The popup is added before the depth scan, so its own prefab depth also takes part in the
        // maximum.
        _Popups.Add(clase);
       
        // set proper depth before making the fade!
        _OngoingDepth = START_DEPTH;
        foreach(PopupBase p in _Popups)
        {
            if(p.depth > ongoingDepth)
            {
                _OngoingDepth = p.depth;
            }
        }
        
        // Example: with popups at 8 and 12 open and a new prefab at depth 0, the scan finds 12, so
        // the new popup gets 16; with no other popup open it gets 4 + 4 = 8.
        _OngoingDepth = _OngoingDepth + ADDED_DEPTH;
        
        clase.setDepth(_OngoingDepth);
        
        AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
        AudioManager.sendPopupVisible(true);
        
        if(_Popups.Count > 1)
        {
            // disable the second last, if it has disableOnOpen = true
            _Popups[_Popups.Count - 2].becameBackgroundPopup();
        }
        else
        {
            setViewEnabled(false);
        }
        
        // fade
        if(makeFade(clase.depth))
        {
            _FadeTween = new Tweener();
            _FadeTween.easeFromTo(UnityEngine.Vector3.zero, UnityEngine.Vector3.one * _FadeMaxAlpha, TRANSITION_DURATION, Easing.QuadEaseOut);
        }
        
        disableSecondPopup();
        
        return clase;
    }
    
    /// <summary>
    /// _Fade is null whenever no popup is open, so this needs at least one open popup.
    /// </summary>
    public UnityEngine.GameObject GetFadeBG()
    {
        return _Fade.gameObject;
    }
    
    public delegate void BannerClosedDelegate();
    
    /// <summary>
    /// Only one banner can be shown at a time; _Banner is cleared only by nullBanner and
    /// clearOnLevelChange, so a new banner can open only after one of them has run. The banner is
    /// placed ADDED_DEPTH above the newest popup, for example at 12 when one popup sits at 8, while
    /// _OngoingDepth itself is left unchanged.
    /// </summary>
    public T showBanner<T>(string prefabName, string text = null, float delaySecs = 0, BannerClosedDelegate closeCallback = null) where T : BannerBase
    {
        if(_Banner != null)
        {
            // it is open and trying to open another; skip!
            return null;
        }
        
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load(prefabName) as UnityEngine.GameObject;
        
        UnityEngine.GameObject newBanner = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        _Banner = (BannerBase)newBanner.GetComponent<T>();
        
        _Banner.setDepth(_OngoingDepth + ADDED_DEPTH); // this banner is the new _OngoingDepth
        _Banner.setDelay(delaySecs);
        
        if(text != null)
        {
            _Banner.setText(text);
        }

        if(closeCallback != null)
        {
            _Banner.setCallBack(closeCallback);
        }
        
        return _Banner as T;
    }
    
    public bool isPopupOpen()
    {
    	return _Popups.Count > 0;
    }
    
    /// <summary>
    /// Scans from the bottom of the stack, so if several popups match, the lowest one is returned.
    /// </summary>
    public T getOpenPopupOfType<T>() where T: PopupBase
    {
    	for(int i = 0; i < _Popups.Count; i++)
    	{
    		if (_Popups[i] is T)
    		{
    			return (T)_Popups[i];
    		}
    	}
    	
    	return null;
    }
    
    public bool isBannerVisible()
    {
        return _Banner != null;
    }
    
    /// <summary>
    /// Forgets the banner without closing it; showBanner can open a new one afterwards.
    /// </summary>
    public void nullBanner()
    {
        _Banner = null;
    }
    
    
    /// <summary>
    /// Only starts the banner's close animation; _Banner stays set, so isBannerVisible stays true
    /// until nullBanner runs.
    /// </summary>
    public void closeBanner()
    {
        if(_Banner != null)
        {
            _Banner.doCloseAnim();
        }
    }
    
    /// <summary>
    /// Removes the given popup wherever it sits in the stack and destroys it; a popup that is not
    /// in the list is ignored. When it was the last one, the scene is restored first, and
    /// enableFrontPopup then does nothing because the list is empty.
    /// </summary>
    public void closePopupImmediate(PopupBase popup)
    {
    	for(int i = 0; i < _Popups.Count; i++)
    	{
    		if(popup == _Popups[i])
    		{
    			_Popups.RemoveAt(i);
    			
                if(_Popups.Count == 0)
                {
                    lastPopupOutOfScreen();
                }

    			UnityEngine.Object.Destroy(popup.gameObject);
    			
    			enableFrontPopup();    		
    			return;
    		}
    	}
    }
    
    /// <summary>
    /// Pops the front popup. The null check skips Destroy for an entry whose object Unity already
    /// reports as destroyed, but the entry is still removed.
    /// </summary>
    public void closePopupImmediate()
    {
    	if(_Popups.Count > 0)
    	{
            PopupBase popup = _Popups[_Popups.Count - 1];
            _Popups.RemoveAt(_Popups.Count - 1);

            if (popup != null)
            {
                UnityEngine.Object.Destroy(popup.gameObject);
            }
            
            if(_Popups.Count == 0)
            {
                lastPopupOutOfScreen();
            }
            else
            {
                enableFrontPopup();
            }
        }
    }
    
    /// <summary>
    /// Resets the depth counter and, depending on the loaded scene, shows or hides the top bar and
    /// gives focus back to the game. It then releases the modal fade and re-enables the scene view.
    /// </summary>
    public void lastPopupOutOfScreen()
    {
        _OngoingDepth = START_DEPTH;
    	
        if(UnityEngine.Application.loadedLevelName == Scenes.SCENE_GAME)
        {
            GeneralManager.instance.dispatch(new BaseEvent("HideTopBar", null, null));
            if(GameManager.instance != null && GameManager.instance.game != null)
            {
                GameManager.instance.game.updateConsuButtonContent(null);
					GameManager.instance.game.onFocus(true);
            }
        }
        else if(UnityEngine.Application.loadedLevelName == Scenes.SCENE_MAP)
        {
            GeneralManager.instance.dispatch(new BaseEvent("ShowTopBar", null, null));
        }
        
        _FadeTween = new Tweener();
        _FadeTween.easeFromTo(UnityEngine.Vector3.one * _FadeMaxAlpha, UnityEngine.Vector3.zero, TRANSITION_DURATION, Easing.QuadEaseOut);
        
        if(_Fade != null)
        {
            GamePlayPool.FlagFreeItem(GamePlayPool.PrefabKey.MODAL, _FadeHolder);
            
            // The alpha is set back to its maximum before the holder is reused, so the next
            // makeFade reads the same _FadeMaxAlpha from it.
            _Fade.alpha = _FadeMaxAlpha;
            _FadeHolder = null;
            _Fade = null;
        }
        
        AudioManager.HidePopup();
        
        setViewEnabled(true);
    }
    
    /// <summary>
    /// Only the game and map scenes have a view to toggle; in other scenes, or without a UI root,
    /// nothing happens.
    /// </summary>
    private void setViewEnabled(bool enabled)
    {
        UnityEngine.GameObject viewRoot = GlobalScope.UIRoot;
            
        if(viewRoot != null)
        {
            if(Scenes.SCENE_GAME.Equals(UnityEngine.Application.loadedLevelName))
            {
                viewRoot.GetComponent<InGameView>().setEnabled(enabled);
            }
            else if(Scenes.SCENE_MAP.Equals(UnityEngine.Application.loadedLevelName))
            {
                viewRoot.GetComponent<ProgressionView>().setEnabled(enabled);
            }
        }
    }
    
    /// <summary>
    /// Asks each popup to run its own closePopup, whereas closeAllPopupsImmediate removes and
    /// destroys the popups directly.
    /// </summary>
    public void closeAllPopups()
    {
    	for(int i = 0; i < _Popups.Count; i++)
    	{
    		_Popups[i].closePopup();
    	}
    }
    
    /// <summary>
    /// Acts on every open popup of type T, not just the first one found.
    /// </summary>
    public void closePopup<T>()
    {
    	for(int i = 0; i < _Popups.Count; i++)
        {
            if (_Popups[i] is T)
            {
                _Popups[i].closePopup();
            }
        }
    }

    public void closePopupsExcept<T>()
    {
        for(int i = 0; i < _Popups.Count; i++)
        {
            if (!(_Popups[i] is T))
            {
                _Popups[i].closePopup();
            }
        }
    }
    
    /// <summary>
    /// Pops from the front until the stack is empty, so lastPopupOutOfScreen runs once, when the
    /// final popup goes.
    /// </summary>
    public void closeAllPopupsImmediate()
    {
    	while(_Popups.Count > 0)
    	{
    		closePopupImmediate();
    	}
    }
    
    /// <summary>
    /// Tells the new front popup it is current and sets the fade panel to that popup's depth.
    /// </summary>
    private void enableFrontPopup()
    {
        if(_Popups.Count > 0)
        {
            _Popups[_Popups.Count - 1].becameCurrentPopup();

            if (_FadeHolder != null)
            {
                _FadeHolder.GetComponent<UIPanel>().depth = _Popups[_Popups.Count - 1].depth;
            }
        }
    }
    
    private void disableSecondPopup()
    {
        if(_Popups.Count > 1)
        {
            _Popups[_Popups.Count - 2].becameBackgroundPopup();
        }
    }
    
    /// <summary>
    /// Also forgets any banner without animating it.
    /// </summary>
    public void clearOnLevelChange()
    {
    	closeAllPopupsImmediate();
    	_Popups.Clear();
        _Banner = null;
    }
    
    public bool isCurrent(PopupBase p)
    {
    	return _Popups.Count != 0 && _Popups[_Popups.Count - 1] == p;
    }
    
    public PopupBase getCurrent()
    {
    	if(_Popups.Count == 0)
    	{
    		return null;
    	}
    	
    	return _Popups[_Popups.Count - 1];
    }

    /// <summary>
    /// Called from ScreenSizer.screenSizeChanged after the scene-wide layout has been adjusted.
    /// </summary>
    public void adjustOrientation()
    {
        for(int i = 0; i < _Popups.Count; i++)
        {
            _Popups[i].adjustOritentation();
        }
        if(_Banner != null)
        {
            _Banner.adjustOrientation();
        }
    }
}
