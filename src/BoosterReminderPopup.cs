/*
 * Pre-game popup that offers booster buttons. On the middle button it moves each selected booster
 * from the inventory into the player's pre-game boosters before starting a session. initBG fills
 * or hides the optional widgets. The booster buttons are refreshed whenever the popup moves to or
 * from the foreground.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class BoosterReminderPopup : GenericPopupBase {
	public UIButton _MiddleButton;
	public UILabel _Description;
	public UILabel _MiddleButtonLabel;
	public ConsumableButtonPopup[] _BoosterButtons;
	protected float _BoosterButtonBaseY;

    public PopupBase mipopupBase;

    protected override void initBG(){
		base.initBG();
		
		if (_ShowTopBar && !TutorialManager.preventTopBarInPopup())
		{
			showTopbar();
		}
		// Reads the first button's Y, so at least one booster button must be assigned.
		_BoosterButtonBaseY = _BoosterButtons[0].transform.localPosition.y;
		
		setConsuButtons(true, true, _BoosterButtons, _BoosterButtonBaseY);
		
		addButton(_MiddleButton.gameObject,false);
		// A null text hides the middle button; the title and description labels below follow the
		// same rule.
		if(_MiddleButtonText == null){
            _MiddleButton.gameObject.SetActive(false);
		}else{
			_MiddleButtonLabel.text = _MiddleButtonText;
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

	public override void becameCurrentPopup ()
	{
		base.becameCurrentPopup ();
		setConsuButtons(true, true, _BoosterButtons, _BoosterButtonBaseY);
	}

	public override void becameBackgroundPopup ()
	{
		base.becameBackgroundPopup ();
		setConsuButtons(true, false, _BoosterButtons, _BoosterButtonBaseY);
	}
	
	public void leftClicked()
	{
		if(_LeftCall != null){
			_LeftCall(this);
		}else{
			hideTopbar();
			closePopup();
		}
	}

    public void middleClicked()
	{
		for(int i = 0 ; i < _BoosterButtons.Length ; i ++){
			ConsumableButtonPopup currentButton = _BoosterButtons[i];
			// Buttons with no selection return null and are skipped.
			ConsumablesEntry entry = currentButton.selectedEntry();
			if(entry != null){
				PlayerProfile.Instance.Inventory.removeItem(entry.Id);
				PreGameConsumable toAdd = PreGameConsumable.getNewItem(entry);
				PlayerProfile.Instance.addPreGameBooster(toAdd);
			}
		}
		
		hideTopbar();
		// A custom middle callback replaces the default of closing every popup and starting the
		// game session.
		if(_MiddleCall != null){			
			_MiddleCall(this);
		}else{
			PopupManager.instance.closeAllPopups ();
			GeneralManager.StartGameSession();
		}
	}
	
	public void rightClicked()
	{
		if(_RightCall != null){
			_RightCall(this);
		}else{
			hideTopbar ();
			closePopup();
		}
	}

	public override void closePressed ()
	{
		// The tutorial can veto the close.
		if(TutorialManager.handleButton("ClosePopup")){
            base.closePressed();
		}
	}
}
