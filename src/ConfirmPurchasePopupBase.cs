/*
 * Picks the item icon for a purchase confirmation popup and holds the free-offer state that
 * subclasses read when they build their buttons. setFree records the offer, and a subclass's
 * initBG calls setupItemIcon to choose between the currency and power icon objects.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;

public class ConfirmPurchasePopupBase : GenericPopupBase
{
	protected const float FREE_FADE_DURATION = 3f;
	
	public GameObject _Bevel;
	public UISprite _IconCurrency;
	public UISprite _IconPower;
	public UILabel _Description;
	public UIButton _MiddleButton;
	public UILabel _MiddleButtonLabel;
	public UILabel _MiddleButtonLabelValue;
	public UILabel _MiddleButtonLabelFree;
	public UISprite _MiddleButtonLabelIcon;

	public UIAtlas _buyMicAtlas;
	public UIAtlas _buyDiscoballAtlas;
	public UIAtlas _buyClapAtlas;
	public UIAtlas _buyQuaverAtlas;
	public UIAtlas _buySpeakerAtlas;
	public UIAtlas _buyMetronomeAtlas;
	public UIAtlas _buySpotLightAtlas;
	
	public UIAtlas _buyDoremiAtlas;
	public UIAtlas _buyX2Atlas;
	public UIAtlas _buyPlus5Atlas;
	
	protected UISprite _Icon = null;
	
	protected bool _Free = false;
	protected ConsumablesEntry _Entry;
	
	/// <summary>
	/// Marks the offer as free and keeps the entry. It only takes effect if it is called before the
	/// subclass's initBG reads _Free and _Entry.
	/// </summary>
	public void setFree(ConsumablesEntry entry)
	{
		_Free = true;
		_Entry = entry;
	}

	protected void setupItemIcon()
	{
		// This is a case-insensitive substring test, so a name such as "Currency_Pack" uses the
		// currency icon and leaves its atlas untouched.
		if(_IconSpriteName.ToLower().Contains("currency"))
		{
			_IconCurrency.gameObject.SetActive(true);
			_IconPower.gameObject.SetActive(false);
			_Icon = _IconCurrency;
		}
		else
		{
			_IconCurrency.gameObject.SetActive(false);
			_IconPower.gameObject.SetActive(true);
			_Icon = _IconPower;
			// The match is exact and case-sensitive, so an unlisted name keeps whatever atlas the
			// power icon already had.
			switch(_IconSpriteName)
			{
			case "power_mic":
				_Icon.atlas = _buyMicAtlas;
				break;
			case "power_discoball":
				_Icon.atlas = _buyDiscoballAtlas;
				break;
			case "power_applause":
				_Icon.atlas = _buyClapAtlas;
				break;
			case "power_sostenido":
				_Icon.atlas = _buyQuaverAtlas;
				break;
			case "power_soundbox":
				_Icon.atlas = _buySpeakerAtlas;
				break;
			case "power_soundwave":
				_Icon.atlas = _buyMetronomeAtlas;
				break;
			case "power_spotlights":
				_Icon.atlas = _buySpotLightAtlas;
				break;
				
			case "pre_game_booster_03":
				_Icon.atlas = _buyDoremiAtlas;
				break;
			case "pre_game_booster_02":
				_Icon.atlas = _buyX2Atlas;
				break;
			case "pre_game_booster_05":
				_Icon.atlas = _buyPlus5Atlas;
				break;
			}
			
			
			// Every power atlas is looked up with the same sprite name, so the atlas alone decides
			// the picture.
			_Icon.spriteName = "buyImg";
		}
	}
}
