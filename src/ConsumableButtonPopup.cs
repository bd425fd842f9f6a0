/*
 * Drives one consumable button: it shows either a buy prompt or the owned count, toggles the item
 * for use, and runs bundle purchases. setItemFromEntry fills the view from a ConsumablesEntry and
 * the player's inventory, and it is called again after each successful purchase to refresh the
 * view. onClick opens a confirm popup offering three bundles when none are owned, or flips _Toggle
 * when some are. The popup's callbacks set _BundleAmount and _BundlePrice and then share
 * doPurchase. selectedEntry reports the entry only while it is toggled and still in stock, and
 * Update plays the highlight animations for owned items.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConsumableButtonPopup : MonoBehaviour
{
	/// <summary>
	/// Both scales are 1, so every expression that picks between them yields 1; only the highlight
	/// tween changes the button's scale.
	/// </summary>
	protected const float NORMAL_BUTTON_SCALE = 1f;
	protected const float BIG_BUTTON_SCALE = 1f;
	protected const string LABEL_BG = "booster_counter";
	protected const string LABEL_SPRITE_BG = "button_plus_bg";
	protected const string LABEL_READY_SPRITE_BG = "icon_check";
	protected const string LOCKED = "bg_poweroff";

	/// <summary>
	/// Added to the button scale at the start of the highlight bounce, and also used as the alpha
	/// drop of the pulsing highlight.
	/// </summary>
	protected const float HIGHLIGHT_SCALE_DELTA = .4f;
	protected const float HIGHLIGHT_SCALE_TIME = 1.8f;

	public bool _Toggle;
	public UISprite _Button;
	public UISprite _LabelBG;
	public UILabel _LabelPlus;
	public UISprite _LockOverlay;
	public UISprite _Highlight;
	public UISprite _LabelCounterBG;
	public UILabel _LabelCounter;
	public GameObject _Check;

	protected ButtonClickTweener _Tweener;
	protected ConsumablesEntry _Entry;

	protected bool _Owned;
	protected bool _Unlocked;
	/// <summary>
	/// How many items the highlight count-up adds; zero means no highlight tween is created.
	/// </summary>
	protected int _HighlightAddNumber;
	protected Tweener _HighlightTween;

	protected int _Count;
	protected int _BundleAmount;
	protected int _BundlePrice;

	void Awake()
	{
		_Tweener = GetComponent<ButtonClickTweener>();
		_Check.SetActive(false);
	}

	public virtual void setItemFromEntry(ConsumablesEntry e, bool sparkle, bool unlocked)
	{
		// Only the extraMoves entry can get the bounce-in highlight, and only when
		// HelpPackPopup.highlightMoreMovesBooster returns a non-zero amount.
		if (e != null && e.Id == "extraMoves")
		{
			_HighlightAddNumber = HelpPackPopup.highlightMoreMovesBooster();
			if (_HighlightAddNumber != 0)
			{
				_HighlightTween = new Tweener();
				// With both scales at 1, the tween bounces from 1.4 down to 1 over 1.8 seconds.
				var start = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE) + Vector3.one * HIGHLIGHT_SCALE_DELTA;
				var end = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE);
				_HighlightTween.easeFromTo(start, end, HIGHLIGHT_SCALE_TIME, Easing.BounceEaseOut, null);
			}
		}

		_Entry = e;
		_Unlocked = unlocked;
		_Owned = false;

		if (_LabelCounterBG != null)
			_LabelCounterBG.gameObject.SetActive(false);
		if (_Highlight != null)
			_Highlight.enabled = false;

		// A null entry hides both the button and the parent of its plus label.
		if (e == null)
		{
			gameObject.SetActive(false);
			_LabelBG.transform.parent.gameObject.SetActive(false);
			transform.localScale = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE);
		}
		else
		{
			gameObject.SetActive(true);

			_LockOverlay.gameObject.SetActive(!unlocked);
			_Count = PlayerProfile.Instance.Inventory.getItemCount(e.Id);
			// A tutorial fake amount forces the item on, and an existing toggle is never cleared
			// here.
			_Toggle = _Toggle || TutorialManager.fakeConsumableAmount(e.Id) > 0;
			if (_Highlight != null)
				_Highlight.enabled = _Toggle;

			transform.localScale = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE);
			// With none owned, the click tweener stays on and the plus label appears only when the
			// item is unlocked; otherwise the count replaces it and the check mark follows the
			// toggle.
			if (_Count == 0)
			{
				_Tweener.enabled = true;

				if (_LabelPlus)
					_LabelPlus.text = "+";

				_LabelBG.transform.parent.gameObject.SetActive(unlocked);

				if (_LabelCounterBG != null)
				{
					_LabelCounter.gameObject.SetActive(false);
					_LabelCounterBG.gameObject.SetActive(false);
				}
			}
			else
			{
				_Owned = true;
				_Tweener.enabled = false;

				if (_LabelPlus)
					_LabelPlus.text = string.Empty;

				_LabelBG.transform.parent.gameObject.SetActive(false);
				_Check.SetActive(_Toggle);
				if (_LabelCounterBG != null)
				{
					_LabelCounter.gameObject.SetActive(true);
					_LabelCounter.text = _Count.ToString();
					_LabelCounterBG.gameObject.SetActive(true);
				}
			}
		}
	}

	public void showPopper()
	{
		if (TutorialManager.isInstructorHidden())
		{
			LockedConsuPopper.create().set(_Entry, _Button);
		}
	} 

	public virtual void onClick()
	{
		if (_Entry == null)
		{
			return;
		}

		if (_Unlocked)
		{
			int itemCount = PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id);
			// TutorialManager.handleButton gates every click on an unlocked item; when it returns
			// false, the click does nothing.
			if (TutorialManager.handleButton(_Entry.Id))
			{
				if (itemCount == 0)
				{
					ConfirmPurchasePopupBase p;
					if (_Entry.PriceHC > 0)
					{
						p = PopupManager.instance.openPopup<ConfirmXCPopup>("Popups/ConfirmXCPopup");
					}
					else
					{
						p = PopupManager.instance.openPopup<ConfirmXCPopup>("Popups/ConfirmXCPopup");
					}
					// Callbacks doPurchase2 and doPurchase3 are passed before doPurchase1, in the
					// same order as their bundle labels; the last price slot is the currency tag
					// HC or SC.
					p.setParams(
						TextManager.Instance.getText(_Entry.Tid),
						TextManager.Instance.getText(_Entry.Description, new string[] { _Entry.Power.ToString() }),
						_Entry.IconGameBG,
						TextManager.Instance.getText("TID_BUY_X_FOR", new string[] { _Entry.BundleSize2.ToString() }),
						TextManager.Instance.getText("TID_BUY_X_FOR", new string[] { _Entry.BundleSize3.ToString() }),
						doPurchase2,
						doPurchase3,
						TextManager.Instance.getText("TID_BUY_X_FOR", new string[] { _Entry.BundleSize1.ToString() }),
						doPurchase1,
						true,
						new[] { _Entry.BundlePrice1.ToString(), _Entry.BundlePrice2.ToString(), _Entry.BundlePrice3.ToString(), _Entry.PriceHC > 0 ? "HC" : "SC" },
						true);
					// In the tutorial, the popup is switched to show the entry as free.
					if (TutorialManager.showFreePrice(_Entry.Id))
					{
						p.setFree(_Entry);
					}

				}
				else
				{
					// With items in stock, a click only flips the selection along with its check
					// mark, highlight and scale.
					_Toggle = !_Toggle;
					_Check.SetActive(_Toggle);
					if (_Highlight != null)
						_Highlight.enabled = _Toggle;
					transform.localScale = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE);
				}
			}
		}
		else
		{
			showPopper();
		}
	}

	/// <summary>
	/// Each bundle callback stores its size and price before the shared doPurchase reads them.
	/// </summary>
	protected virtual void doPurchase1(PopupBase p)
	{
		_BundleAmount = _Entry.BundleSize1;
		_BundlePrice = _Entry.BundlePrice1;
		doPurchase(p);
	}

	protected virtual void doPurchase2(PopupBase p)
	{
		_BundleAmount = _Entry.BundleSize2;
		_BundlePrice = _Entry.BundlePrice2;
		doPurchase(p);
	}

	protected virtual void doPurchase3(PopupBase p)
	{
		_BundleAmount = _Entry.BundleSize3;
		_BundlePrice = _Entry.BundlePrice3;
		doPurchase(p);
	}

	protected virtual void doPurchase(PopupBase p)
	{
		// Tutorial purchases close the popup and hand out the consumables without charging or
		// logging analytics.
		if (TutorialManager.dontReallyBuy(_Entry.Id))
		{
			p.closePopup();
			GeneralManager.GiveFreeConsumables(_Entry);
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
		}
		else if (_Entry.PriceHC > 0)
		{
			// A positive PriceHC makes the purchase go through BuyHandler.buyConsu; if that fails,
			// HCShopPopup opens and the inventory is left unchanged.
			if (BuyHandler.buyConsu(_BundlePrice))
			{
				PlayerProfile.Instance.Inventory.add(_Entry.Id, _BundleAmount);

                if (_Entry.IsPreGame == 1)
                {
                    Analytics.BuyBooster(_Entry.Id, _BundleAmount.ToString());
                    Debug.Log("gold_purchase | boosters | consumable_" + _Entry.Id + "_" + _BundleAmount);
                }
                else
                {
                    Analytics.BuyPowerUp(_Entry.Id, _BundleAmount.ToString());
                    Debug.Log("gold_purchase | consumables | consumable_" + _Entry.Id + "_" + _BundleAmount);
                }
				AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);

				p.closePopup();
				// Selects the item just bought, and setItemFromEntry then refreshes the view with
				// the new count.
				_Toggle = true;

				setItemFromEntry(_Entry, true, true);
			}
			else
			{
                PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
                Debug.Log("Out of Cash, open popup");
			}
		}
		else
		{
			// The balance is checked before SoftCurrencyManager.purchase charges, so an exact
			// balance is enough.
			if (SoftCurrencyManager.getBalance() >= _BundlePrice)
			{
				SoftCurrencyManager.purchase(_BundlePrice);
				AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);

				PlayerProfile.Instance.Inventory.add(_Entry.Id, _BundleAmount);
                if (_Entry.IsPreGame == 1)
                {
					Analytics.BuyBooster(_Entry.Id, _BundleAmount.ToString());
					Debug.Log("silver_purchase | boosters | bundle_" + _Entry.Id + "_" + _BundleAmount);
				}
				else
				{
					Analytics.BuyPowerUp(_Entry.Id, _BundleAmount.ToString());
					Debug.Log("silver_purchase | consumables | bundle_" + _Entry.Id + "_" + _BundleAmount);
				}

				p.closePopup();
				_Toggle = true;

				setItemFromEntry(_Entry, true, true);
			}
			else
			{
                // With too little balance, SCShopPopup opens and the purchase popup stays open.
                PopupManager.instance.openPopup<SCShopPopup>("Popups/SCShopPopup");
                Debug.Log("Out of Cash, open popup");
			}
		}
	}

	public ConsumablesEntry selectedEntry()
	{
		// Returns null unless the item is toggled and the inventory still holds at least one.
		if (_Toggle && PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id) > 0)
		{
			return _Entry;
		}
		return null;
	}

	void Update()
	{
		if (_Owned)
		{
			// The highlight tween waits while any popup or banner is shown, and only owned items
			// run it.
			if (_HighlightTween != null && (!PopupManager.instance.isPopupOpen() && !PopupManager.instance.isBannerVisible()))
			{
				if (_HighlightTween.animating)
				{
					_HighlightTween.update();
					this.transform.localScale = _HighlightTween.progression;
					if (_LabelPlus)
						_LabelPlus.text = ((int)(_Count - (1f - _HighlightTween.progressPct) * _HighlightAddNumber)).ToString();
				}
				else
				{
					transform.localScale = Vector3.one * (_Toggle ? NORMAL_BUTTON_SCALE : BIG_BUTTON_SCALE);
					// Dropping the tween ends the highlight; it plays again only after
					// setItemFromEntry creates a new one.
					_HighlightTween = null;
					if (_LabelPlus)
						_LabelPlus.text = PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id).ToString();
				}
			}
			updateHighlight();
		}
	}

	protected void updateHighlight()
	{
		if (_Highlight != null)
		{
            // Uses unscaled time, so the pulse runs even when the game's time scale changes; Theta
            // swings between 0 and 1 about every 2.1 seconds, taking the scale between 1.1 and 0.9
            // and the alpha between 1 and 0.6.
            float Theta = (1f + Mathf.Sin(Time.realtimeSinceStartup * 3f)) / 2f;
			float _HighlightScale = 1.1f - .2f * Theta;
			_Highlight.transform.localScale = Vector3.one * _HighlightScale;
			_Highlight.alpha = 1f - Theta * HIGHLIGHT_SCALE_DELTA;

		}
	}
}
