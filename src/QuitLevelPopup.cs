/*
 * Builds a popup with up to three buttons by finding its child objects by name and filling them
 * from the text and callback fields it inherits. A null button text hides that button. A null
 * title or description text hides that label, when the label exists. Each click handler calls the
 * matching callback with this popup, or closes the popup when no callback is set.
 */
using UnityEngine;
using com.valnoza.config;
using com.valnoza.utils;

public class QuitLevelPopup : GenericPopupBase
{

    protected UILabel _Description;
    protected UIButton _LeftButton;
    protected UIButton _MiddleButton;
    protected UIButton _RightButton;
    protected UILabel _LeftButtonLabel;
    protected UILabel _MiddleButtonLabel;
    protected UILabel _RightButtonLabel;

    protected override void initBG()
    {
        base.initBG();

        // The description label is looked for under the "Bevel" child; the three buttons are
        // direct children named LeftButton, MiddleButton and RightButton.
        Transform panelTrans = base.transform.FindChild("Bevel");

        _LeftButton = base.transform.FindChild("LeftButton").GetComponent<UIButton>();
        addButton(_LeftButton.gameObject, false);
        // Each button's text label is the first UILabel found in its children.
        _LeftButtonLabel = _LeftButton.transform.GetComponentInChildren<UILabel>();

        _MiddleButton = base.transform.FindChild("MiddleButton").GetComponent<UIButton>();
        addButton(_MiddleButton.gameObject, false);
        _MiddleButtonLabel = _MiddleButton.transform.GetComponentInChildren<UILabel>();

        _RightButton = base.transform.FindChild("RightButton").GetComponent<UIButton>();
        addButton(_RightButton.gameObject, false);
        _RightButtonLabel = _RightButton.transform.GetComponentInChildren<UILabel>();

        _Description = panelTrans.FindChild("DescText").GetComponent<UILabel>();

        if (_LeftButtonText == null)
            _LeftButton.gameObject.SetActive(false);
        else
            _LeftButtonLabel.text = _LeftButtonText;

        if (_MiddleButtonText == null)
            _MiddleButton.gameObject.SetActive(false);
        else
            _MiddleButtonLabel.text = _MiddleButtonText;

        if (_RightButtonText == null)
            _RightButton.gameObject.SetActive(false);
        else
            _RightButtonLabel.text = _RightButtonText;

        if (_TitleText == null)
        {
            // The title label may be missing, so it is null-checked before it is hidden or filled;
            // the description gets the same check.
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


    }

    public void leftClicked()
    {
        // The callback gets this popup and takes over closing; the popup closes itself only when
        // no callback is set.
        if (_LeftCall != null)
            _LeftCall.Invoke(this);
        else
            closePopup();
    }

    public void middleClicked()
    {
        if (_MiddleCall != null)
            _MiddleCall.Invoke(this);
        else
            closePopup();
    }

    public void rightClicked()
    {
        if (_RightCall != null)
            _RightCall.Invoke(this);
        else
            closePopup();
    }
}
