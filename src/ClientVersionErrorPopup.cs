/*
 * Error popup with up to three buttons whose labels and callbacks come from the generic popup
 * fields. A button, title or description with null text is hidden. Each button runs its callback
 * if one is set and otherwise closes the popup. A static flag records that initBG has run.
 */
using UnityEngine;

public class ClientVersionErrorPopup : GenericPopupBase {
    public UISprite _Icon;
    public UILabel _Description;
    public UIButton _LeftButton;
    public UIButton _MiddleButton;
    public UIButton _RightButton;
    public UILabel _LeftButtonLabel;
    public UILabel _MiddleButtonLabel;
    public UILabel _RightButtonLabel;
    /// <summary>
    /// Static, so the flag is shared by all instances and stays true once any instance has been set
    /// up.
    /// </summary>
    private static bool _AlreadyShown = false;

	public static bool alreadyShown{
		get{ return _AlreadyShown;}
	}
    protected override void initBG(){
        base.initBG();

        addButton(_LeftButton.gameObject, false);
        addButton(_MiddleButton.gameObject, false);
        addButton(_RightButton.gameObject, false);

        // The labels are forced active first so a label left inactive is shown again; the
        // null-text checks below hide them back.
        _TitleLabel.gameObject.SetActive(true);
        _Description.gameObject.SetActive(true);

        if (_LeftButtonText == null)
        {
            _LeftButton.gameObject.SetActive(false);
        }
        else
        {
            _LeftButtonLabel.text = _LeftButtonText;
        }

        if (_MiddleButtonText == null)
        {
            _MiddleButton.gameObject.SetActive(false);
        }
        else
        {
            _MiddleButtonLabel.text = _MiddleButtonText;
        }

        if (_RightButtonText == null)
        {
            _RightButton.gameObject.SetActive(false);
        }
        else
        {
            _RightButtonLabel.text = _RightButtonText;
        }

        if (_TitleText == null)
        {
            if (_TitleLabel != null)
                _TitleLabel.gameObject.SetActive(false);
        }
        else
        {
            if (_TitleLabel != null)
                _TitleLabel.text = _TitleText;
        }
        if (_DescText == null)
        {
            if (_Description != null)
                _Description.gameObject.SetActive(false);
        }
        else
        {
            if (_Description != null)
                _Description.text = _DescText;
        }

        // Set at the end of setup, so alreadyShown turns true only after the widgets are filled.
        _AlreadyShown = true;
	}
	
	public void closeConnectionPopup()
	{
        // Closes every open popup, not just this one.
        PopupManager.instance.closeAllPopups();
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
        if (_RightCall != null)
            {
            _RightCall(this);
            }
        else
            {
            closePopup();
            }
        }
}
