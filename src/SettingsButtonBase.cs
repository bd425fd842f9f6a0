/*
 * Base class for the settings button, which slides a side bar of music, sound effect, help and
 * Facebook buttons up from below over a fading backdrop. Awake builds the side bar buttons and
 * hooks up their clicks. Update drives both tweens and watches network access, starting Facebook
 * init once and refreshing the Facebook button. The Facebook button either starts a login through
 * the subclass or asks to disconnect, which sends the player's high scores to the server before
 * logging out. Most clicks are ignored while the bar is moving or a popup is open.
 */
using System;

using UnityEngine;

public abstract class SettingsButtonBase : InteractiveObject {

    public enum DisconnectStatus {
        NoNetwork,
        ServerError,
        OK
    }

	const float SETTINGS_TWEEN_TIME = 0.3f;
	const float ALPHA_MODAL=0.83f;
    protected const int BIT_NO_FB = 1 << 0;
    protected const int BIT_NO_NEWTWORK = 1 << 1;

	public Transform _SideBar;
	
	public UISprite _MenuButton;
	public UISprite _MenuButtonClose;
    public UISprite _MusicStrikeThrough;
    public UISprite _SFXStrikeThrough;
    public UISprite _BGSettings;
	public BoxCollider _BGCollider;
    protected UIToggle _MusicToggle;
	protected UIToggle _SFXToggle;
	protected Tweener _Tween = new Tweener();
	protected Tweener _TweenFadeBG = new Tweener();
	protected Transform _Characters;

	protected IconButton _MusicButton;
	protected IconButton _SFXButton;
	protected IconButton _CloseButton;
	protected IconButton _HelpButton;
	protected InteractiveObject _ClickOutside;
	protected FacebookIconButton _FacebookButton;
	
	
	/// <summary>
	/// Network state the Facebook button was last refreshed for; Update compares it with current
	/// access.
	/// </summary>
	protected bool _FBButtonVisible;
    protected bool _FBInitTried;

	protected float _Height;
	/// <summary>
	/// Whether the side bar is open; only setSettingsVisible changes it.
	/// </summary>
	protected bool _Up = false;

    protected abstract void FacebookReadyLogin();

	/// <summary>
	/// Stays true until the first sfxClicked call, which plays no click sound; later calls do, and
	/// musicClicked works the same way.
	/// </summary>
	bool sfxCannotSound = true;
	bool musicCannotSound = true;


    //************************* INITIALIZATION METHODS ********************+++	
    protected virtual void Awake()
    {   
		// The bar starts its own height below its open position of zero and slides between the
		// two.
		_Height = _SideBar.GetComponent<UISprite>().height;
		
		_SideBar.transform.localPosition = _Height*Vector3.down;
		
		_MusicButton = new IconButton("SideBar.MusicButton", null);
		_MusicToggle = _MusicButton.interactiveObject.gameObject.GetComponent<UIToggle>();
		// The toggles start from the stored settings.
		_MusicToggle.value = GameSettings.MusicOn;
		
		_SFXButton = new IconButton("SideBar.SFXButton", null);
		_SFXToggle = _SFXButton.interactiveObject.gameObject.GetComponent<UIToggle>();
		_SFXToggle.value = GameSettings.SFXOn;
		
		_FacebookButton = new FacebookIconButton("SideBar.FacebookButton", null);
		_FacebookButton.interactiveObject.addEventListener("OnClick", facebookClicked);
        
		_FacebookButton.update();

		_FBButtonVisible = false;
		
		_HelpButton = new IconButton("SideBar.HelpButton", null);
		_HelpButton.interactiveObject.addEventListener("OnClick", helpClicked);
    
        addEventListener("OnClick", settingsPressed);
	}

	protected virtual void Update() {

        if ( _Tween.animating ) {
            _Tween.update( true );
            _SideBar.transform.localPosition = _Tween.progression;
        }

        if(_TweenFadeBG.animating)
        {
            _TweenFadeBG.update(true);
            _BGSettings.alpha = _TweenFadeBG.progression.x;
            // Once a closing fade drops below 0.05 alpha, the backdrop and its collider are
            // switched off and stop catching input.
            if(_TweenFadeBG.progression.x < 0.05f && !_Up)
            {
                _BGSettings.enabled = false;
                _BGCollider.enabled = false;
            }
        }

        bool networkAccess = HandleServerRequestsHTTP.NetworkAccess;
        // Reacts only when access changes. The first time access appears without Facebook
        // initialized, init starts once; every other change just refreshes the button.
        if( _FBButtonVisible != networkAccess ) {
            if(!_FBInitTried && networkAccess && !FacebookConnectHandler.isInit) {
                FacebookConnectHandler.init(FBinitCallback);
                _FBInitTried = true;
            } else if(_FacebookButton != null) {
                _FacebookButton.update();
            }

            _FBButtonVisible = networkAccess;
        }
	}


    //************************* MESSSAGES FROM GUI ********************+++
     protected void helpClicked(IBaseEvent baseEvent = null) {
         if (_Tween.animating || PopupManager.instance.isPopupOpen()) {
             return;
         }

         AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);

		// Saves the last completed level's progress again when its id lies between 0 and the
		// tuning config's LastLevelID.
		if(GeneralManager.lastCompletedLevelID >= 0 && GeneralManager.lastCompletedLevelID <= int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID))
		{
			GeneralManager.SaveLevelProgression(GeneralManager.LoadTiledLevel(GeneralManager.lastCompletedLevelID));
		}
 
 
         HelpPopup helpPopup = PopupManager.instance.getOpenPopupOfType<HelpPopup>();
         if (helpPopup == null) {
             helpPopup = PopupManager.instance.openPopup<HelpPopup>("Popups/HelpPopup");
         }
     }

	protected void FBinitCallback() {
		// Storing the opposite of current access forces a mismatch, so the next Update refreshes
		// the Facebook button.
		_FBButtonVisible = !HandleServerRequestsHTTP.NetworkAccess;
	}

	protected void facebookClicked(IBaseEvent baseEvent = null) {
		if (_Tween.animating || PopupManager.instance.isPopupOpen()) {
			return;
		}

		AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);

		if(GeneralManager.lastCompletedLevelID >= 0 && GeneralManager.lastCompletedLevelID <= int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID))
		{
			GeneralManager.SaveLevelProgression(GeneralManager.LoadTiledLevel(GeneralManager.lastCompletedLevelID));
		}

		// Without an active session, the subclass handles login. Otherwise the disconnect popup is
		// opened or reused, and its OK button runs startDisconnect.
		if(!FacebookConnectHandler.hasActiveSession) {
			FacebookReadyLogin();
		} else {
			DisconnectPopup disconnectPopup = PopupManager.instance.getOpenPopupOfType<DisconnectPopup>();
			if(disconnectPopup == null) {
                disconnectPopup = PopupManager.instance.openPopup<DisconnectPopup>("Popups/DisconnectPopup");
            }
			disconnectPopup.addOkCallback(startDisconnect);
		}
	}

	private void startDisconnect() {
		int lastLevel = GeneralManager.lastCompletedLevelID;
        // The array holds one high score per completed level: lastCompletedLevelID 4 gives 5
        // entries for levels 0 to 4, and -1 gives an empty array.
        lastLevel = Mathf.Max(0, lastLevel + 1);
		int[] scoreArray = new int[lastLevel];

        if (GeneralManager.lastCompletedLevelID > -1) {
            for (int i = 0; i <= GeneralManager.lastCompletedLevelID; ++i) {
                scoreArray[i] = GeneralManager.GetLevelHighScore(i);
            }
        }

		if(HandleServerRequestsHTTP.NetworkAccess)
		{
			com.valnoza.services.account.UpdateAndGetAccountInfoRequest request = new com.valnoza.services.account.UpdateAndGetAccountInfoRequest(GeneralManager.GetPlayerUid(), FacebookConnectHandler.FBTokenString, scoreArray);
			// Both success and failure end in goToDisconnectState, with OK or ServerError.
			HandleServerRequestsHTTP.sendRequest(request, disconnectUserUpdateReady, disconnectUserUpdateError, true);
		}
		else
		{
			goToDisconnectState(DisconnectStatus.NoNetwork);
		}
	}
  

	protected void facebookReadyLogin() {
		if(FacebookConnectHandler.hasActiveSession)
		{
			// With a session, the Map scene is reloaded; anywhere else only the button is
			// refreshed.
			if("Map".Equals(UnityEngine.Application.loadedLevelName)) {
				SceneLoader.ReloadScene();
			} else {
				_FacebookButton.update();
			}
		}
	}

	private void disconnectUserUpdateReady(com.valnoza.services.ServiceResponse response) {
		goToDisconnectState(DisconnectStatus.OK);
	}

	private void disconnectUserUpdateError(com.valnoza.services.ServiceResponse response) {
		goToDisconnectState(DisconnectStatus.ServerError);
	}

	private void goToDisconnectState(DisconnectStatus status) {
		// Only NoNetwork with unsaved levels cancels the logout and shows a notice. ServerError
		// with unsaved levels shows a notice and still logs out, and every other case logs out
		// directly.
		if(status == DisconnectStatus.NoNetwork) {
			if(GeneralManager.HasLevelsNotSavedToServer()) {
				NoConnectionPopper.show(3, 5);
				_FacebookButton.update();
				return;
			}
		} else if(status == DisconnectStatus.ServerError && GeneralManager.HasLevelsNotSavedToServer()) {
			NoConnectionPopper.show(2, 5);
		}

		GeneralManager.LogoutReset();
		FacebookConnectHandler.logout();
		_FacebookButton.update();
	}
    
    public void sfxClicked() {
        if (_Tween.animating || PopupManager.instance.isPopupOpen()) {
            return;
        }

        // The toggle has already changed, so its value is copied into the settings and the
        // strike-through appears when the setting is off.
        GameSettings.SFXOn = _SFXToggle.value;
        _SFXStrikeThrough.gameObject.SetActive(!GameSettings.SFXOn);

		if (sfxCannotSound) { sfxCannotSound = false; }
		else { AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK); }
    }

    public void musicClicked() {
        if (_Tween.animating || PopupManager.instance.isPopupOpen()) {
            return;
        }

        GameSettings.MusicOn = _MusicToggle.value;
        _MusicStrikeThrough.gameObject.SetActive(!GameSettings.MusicOn);        
		
		if (musicCannotSound) { musicCannotSound = false; }
		else { AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK); }
    }

    //************************* CORE METHODS ********************+++	

	public virtual void setSettingsVisible(bool visible) {
		// Tweens run only when the state really changes; the menu and close icons are set on every
		// call.
		if(visible != _Up)
		{		
            if(visible) {			
                // Opening slides from the bar's current position to zero and fades the backdrop in
                // to 0.83 alpha. Closing slides from zero to one height down and fades the
                // backdrop out.
                _Tween.easeFromTo(_SideBar.transform.localPosition, Vector3.zero, SETTINGS_TWEEN_TIME, Easing.CircEaseOut);
                AudioManager.sendPopupVisible(true);
				_BGSettings.enabled = true;
				_BGCollider.enabled = true;
				_BGSettings.alpha = 0;
				_TweenFadeBG.easeFromTo(Vector3.zero,Vector3.one*ALPHA_MODAL, SETTINGS_TWEEN_TIME, Easing.CircEaseOut);
            } else {
                _Tween.easeFromTo(Vector3.zero, _Height * Vector3.down, SETTINGS_TWEEN_TIME, Easing.CircEaseIn);
                AudioManager.HidePopup();
                AudioManager.playOneShotTotal(AudioManager.ID_SFX_POPUP_CLOSE);
				_BGSettings.alpha = ALPHA_MODAL;
				_TweenFadeBG.easeFromTo(Vector3.one*ALPHA_MODAL,Vector3.zero, SETTINGS_TWEEN_TIME, Easing.CircEaseIn);
            }
			
			_FacebookButton.update();
			_Up = visible;
		}
		
		_MenuButton.gameObject.SetActive(!visible);
		_MenuButtonClose.gameObject.SetActive(visible);
	}
	
	protected virtual void setBottomButtonsActive(bool enable) {
	}

    public virtual void settingsPressed(IBaseEvent baseEvent = null) {
		// Blocked while the bar is moving or when the tutorial does not allow the Settings button.
		if (_Tween.animating || !TutorialManager.handleButton("Settings")) {
			return;
		}

        // Toggling also requires that no popup is open, no scene is loading and no return to the
        // game after progression is pending.
        if( !PopupManager.instance.isPopupOpen() && !SceneLoader.IsLoading && !PostGamePopup._BackToGameAfterProgression) {
            setSettingsVisible(!_Up);
        }
    }
    
    public virtual void clean() {
        if(_FacebookButton != null) {
            _FacebookButton.interactiveObject.removeAllEventListeners();
        }

        // Also drops the disconnect callbacks if a server request is still pending.
        HandleServerRequestsHTTP.tryRemoveCallback(disconnectUserUpdateReady);
        HandleServerRequestsHTTP.tryRemoveCallback(disconnectUserUpdateError);
    }

    //********************************* HELPER ******************
    public void setEnabled(bool enable)
    {
        GetComponent<Collider>().enabled = enable;
        
		// Disabling closes an open bar; enabling never opens it.
		setSettingsVisible(enable && _Up);

		setBottomButtonsActive(enable);
	}
}
