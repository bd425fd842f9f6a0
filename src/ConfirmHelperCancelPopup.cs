/*
 * Two-button confirmation popup whose close X follows _ShowX and whose buttons, title and
 * description are hidden when their text is null. Each button runs its own callback when one is
 * set and otherwise closes the popup.
 */
using UnityEngine;

public class ConfirmHelperCancelPopup : GenericPopupBase 
{
	public UILabel _Description;
    public UIButton _LeftButton;
    public UIButton _RightButton;
    public UILabel _LeftButtonLabel;
    public UILabel _RightButtonLabel;

    protected override void initBG(){
		base.initBG();
		
		// The close X is shown or hidden on every setup, whatever its prefab state.
		_CloseButton.gameObject.SetActive(_ShowX);
		
		// Registered before the null checks, so a button that is then hidden has still been passed
		// to addButton.
		addButton(_LeftButton.gameObject, false);
		addButton(_RightButton.gameObject, false);
		
        if(_LeftButtonText == null){
                _LeftButton.gameObject.SetActive(false);
        }else{
            _LeftButtonLabel.text = _LeftButtonText;
        }
        
        if(_RightButtonText == null){
            _RightButton.gameObject.SetActive(false);
        }else{
            _RightButtonLabel.text = _RightButtonText;
        }

		if(_TitleText == null){
			if(_TitleLabel != null)
				_TitleLabel.gameObject.SetActive(false);
		}else{
			if(_TitleLabel != null)
				_TitleLabel.text = _TitleText;
		}
		
		if(_DescText == null){
			if (_Description != null)
				_Description.gameObject.SetActive(false);
		}else{
			if (_Description != null)
				_Description.text = _DescText;
		}
        
	}
	
	
	public void leftClicked()
	{
		if(_LeftCall != null){
			_LeftCall(this);
		}else{
			closePopup();
		}
	}
	
	public void rightClicked()
	{
		if(_RightCall != null){
			_RightCall(this);
		}else{
			closePopup();
		}
	}
}
