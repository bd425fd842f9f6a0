/*
 * Builds a purchase confirmation popup with a main button and up to two optional extra buttons,
 * fills their labels and prices from _AdditionalValues, and routes clicks to the assigned
 * callbacks or else closes the popup. initBG lays everything out once, and a free offer set
 * beforehand overrides the main button at the end. Middle clicks and closing pass through
 * TutorialManager.handleButton, and Update disables the extra buttons while the tutorial is
 * masking.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConfirmXCPopup : ConfirmPurchasePopupBase
{
	public UIButton _MiddleButton1;
	public UILabel _MiddleButtonLabel1;
	public UILabel _MiddleButtonLabelValue1;
	public UISprite _MiddleButtonLabelIcon1;
	public UIButton _MiddleButton2;
	public UILabel _MiddleButtonLabel2;
	public UILabel _MiddleButtonLabelValue2;
	public UISprite _MiddleButtonLabelIcon2;
	
	public UIAtlas _packsAtlas;
	
	protected override void initBG()
	{
		base.initBG();
		
		if(_ShowTopBar && !TutorialManager.preventTopBarInPopup())
		{
			showTopbar();
		}
		_CloseButton.gameObject.SetActive(_ShowX);
		addButton(_CloseButton.gameObject, false);
		_MiddleButtonLabelFree.enabled = false;

		setupItemIcon();

		if(_TitleText == null)
		{
			if(_TitleLabel != null)
			{
				_TitleLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			if(_TitleLabel != null)
			{
			    _TitleLabel.text = _TitleText;
			}
		}

		if(_DescText == null)
		{
			if(_Description != null)
			{
				_Description.gameObject.SetActive(false);
			}
		}
		else
		{
			if(_Description != null)
			{
			    _Description.text = _DescText;
			}
		}

		// _AdditionalValues holds prices at indexes 0, 1 and 2 and a currency tag at index 3.
		// Index 0 is read without a length check, so the array needs at least one entry. With
		// {"50","120","300","HC"} all three buttons show gem icons. With {"50"} the tag stays "-"
		// and both extra buttons are hidden.
		string value = "-";
		
		if(_AdditionalValues.Length > 3)
		{
			value = _AdditionalValues[3];
		}

		addButton(_MiddleButton.gameObject, false);
		_MiddleButtonLabel.text = _MiddleButtonText;
		_MiddleButtonLabelValue.text = _AdditionalValues[0];
		if(value == "HC")
		{
			_MiddleButtonLabelIcon.atlas = _packsAtlas;
			_MiddleButtonLabelIcon.spriteName = "gemIcon";
		}
		
		// Uses Unity's object test, so this is skipped when the optional button isn't assigned or
		// has been destroyed.
		if(_MiddleButton1)
		{
			addButton(_MiddleButton1.gameObject, false);
			_MiddleButtonLabel1.text = _LeftButtonText;
			if(_AdditionalValues.Length > 1)
			{
				_MiddleButtonLabelValue1.text = _AdditionalValues[1];
				if(value == "HC")
				{
					_MiddleButton1.transform.FindChild("Coin").GetComponent<UISprite>().atlas = _packsAtlas;
					_MiddleButton1.transform.FindChild("Coin").GetComponent<UISprite>().spriteName = "gemIcon";
				}
			}
			else
			{
				_MiddleButton1.gameObject.SetActive(false);
			}
		}
		
		if(_MiddleButton2)
		{
			addButton(_MiddleButton2.gameObject, false);
			_MiddleButtonLabel2.text = _RightButtonText;
			if(_AdditionalValues.Length > 2)
			{
				_MiddleButtonLabelValue2.text = _AdditionalValues[2];
				if(value == "HC")
				{
					_MiddleButton2.transform.FindChild("Coin").GetComponent<UISprite>().atlas = _packsAtlas;
					_MiddleButton2.transform.FindChild("Coin").GetComponent<UISprite>().spriteName = "gemIcon";
				}
			}
			else
			{
				_MiddleButton2.gameObject.SetActive(false);
			}
		}
		
		// Runs last so that it replaces the price text set above with the granted amount and shows
		// the free label instead.
		if(_Free)
		{
			_MiddleButtonLabel.text = TextManager.Instance.getText("TID_get_x", new string[]{TutorialManager.fakeConsumableBundle1Amount(_Entry).ToString()});
			_MiddleButtonLabelIcon.enabled = false;
			_MiddleButtonLabelValue.enabled = false;
			_MiddleButtonLabelFree.enabled = true;
			_MiddleButtonLabelFree.text = TextManager.Instance.getText("TID_free_mm", true);
		}
		
	}
	
	public void leftClicked()
	{
		if(_LeftCall != null)
		{
			_LeftCall(this);
		}
		else
		{
			hideTopbar();
			closePopup();
		}
	}
	
	public void middleClicked()
	{
		if(_MiddleCall != null)
		{
			// If the tutorial refuses the press, nothing happens: the popup stays open and the
			// callback is not run.
			if(TutorialManager.handleButton("MiddleButton"))
			{
				hideTopbar();
				_MiddleCall(this);
			}
		}
		else
		{
			hideTopbar();
			closePopup();
		}
	}
	
	public void rightClicked()
	{
		if(_RightCall != null)
		{
			_RightCall(this);
		}
		else
		{
			hideTopbar();
			closePopup();
		}
	}
	
	public override void closePressed()
	{
		if(TutorialManager.handleButton("ClosePopup"))
		{
			base.closePressed();
		}
	}
	
	protected override void Update()
	{
		bool tutorialMasking = TutorialManager.isMasking();
		
		if(_MiddleButton1 != null)
		{
			// This is re-evaluated each frame, so the extra buttons turn back on as soon as
			// masking ends.
			_MiddleButton1.enabled = !tutorialMasking;
		}
		if(_MiddleButton2 != null)
		{
			_MiddleButton2.enabled = !tutorialMasking;
		}
		
		base.update();
	}
}
