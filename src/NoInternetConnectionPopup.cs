/*
 * Generic popup with up to three buttons, used for connection problems and for a Facebook connect
 * prompt. initBG hides each button, title or description whose text is null, fills in the rest,
 * and records in the static _AlreadyShown that a popup of this kind has been shown. The left and
 * middle buttons run their callbacks and fall back to closing the popup. The right button always
 * starts a Facebook login, which reloads the Map scene on success.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;

public class NoInternetConnectionPopup : GenericPopupBase
{

    /// <summary>
    /// Points at the last instance to run Awake; it is never cleared in this class.
    /// </summary>
    public static NoInternetConnectionPopup Instance;

	public UILabel _Description;

	public UIButton _LeftButton;
	public UIButton _MiddleButton;
	public UIButton _RightButton;

	public UILabel _LeftButtonLabel;
	public UILabel _MiddleButtonLabel;
	public UILabel _RightButtonLabel;

	public UILabel _Bevel;

	public bool NoConnect;

    /// <summary>
    /// Set true in initBG and never reset in this class, so it stays true for as long as the static
    /// lives.
    /// </summary>
    private static bool _AlreadyShown = false;

    public void Awake(){
        Instance = this;
        NoConnect = false;
    }
	public static bool alreadyShown
    {
        get
        {
            return _AlreadyShown;
        }
    }

	public void ButtonDesactive(){
		_LeftButton.gameObject.SetActive (false);
		_MiddleButton.gameObject.SetActive(false);
		_RightButton.gameObject.SetActive(false);
		_Bevel.gameObject.SetActive (true);
	}

	public void PrepareButtonsForFbConnect(){

		_LeftButton.gameObject.SetActive (true);
		_MiddleButton.gameObject.SetActive(false);
		_RightButton.gameObject.SetActive(true);
		_Bevel.gameObject.SetActive (true);

	}

    override protected void initBG()
    {
        base.initBG();

        _CloseButton.gameObject.SetActive(_ShowX);
		addButton(_LeftButton.gameObject, false);
		addButton(_MiddleButton.gameObject, false);
		addButton(_RightButton.gameObject, false);
		_CloseButton.gameObject.SetActive (true);

		_TitleLabel.gameObject.SetActive (true);

		// A null text hides the matching button, so callers choose which buttons appear by which
		// texts they supply.
		if (_LeftButtonText == null) {
			_LeftButton.gameObject.SetActive (false);
		} else {
			_LeftButtonLabel.text = _LeftButtonText;
		}
		if (_MiddleButtonText == null) {
			_MiddleButton.gameObject.SetActive(false);
		} else {
			_MiddleButtonLabel.text = _MiddleButtonText;
		}
		if (_RightButtonText == null) {
			_RightButton.gameObject.SetActive(false);
		} else {
			_RightButtonLabel.text = _RightButtonText;
		}		

        if (_TitleText == null)
        {
            if (_TitleLabel != null)
            {
				_TitleLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_TitleLabel != null)
            {
                _TitleLabel.text = _TitleText;
            }
        }

        if (_DescText == null)
        {
            if (_Description != null)
            {
                _Description.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_Description != null)
            {
                _Description.text = _DescText;
            }
        }

		_AlreadyShown = true;
		if (_Bevel != null) {
			_Bevel.gameObject.SetActive (true);
		}

		if (_Description != null) {
			_Description.gameObject.SetActive (true);
		}
    }

    public void closeConnectionPopup()
	{
		// Closes every open popup through PopupManager, not only this one.
		PopupManager.instance.closeAllPopups ();
	}

	public void leftClicked()
	{
        if (_LeftCall != null)
        {
            _LeftCall(this);
        }
        else
        {
            closePopup();
        }
	}

	public void middleClicked()
	{
        if (_MiddleCall != null)
        {
            _MiddleCall(this);
        }
        else
        {
            closePopup();
        }
	}

	public void rightClicked()
	{
        ConnectToFb();
	}

    public void ConnectToFb()
    {
        FacebookConnectHandler.login("NoInternetConnectionPopup", facebookReadyLogin);
    }

    private void facebookReadyLogin()
    {
        if (FacebookConnectHandler.hasActiveSession && Application.loadedLevelName.Equals("Map"))
        {
            SceneLoader.ReloadScene();
        }
    }
}
