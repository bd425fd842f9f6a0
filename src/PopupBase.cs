/*
 * Common base for popups. It turns Unity's Awake, Start, Update and LateUpdate into overridable
 * lowercase hooks and slides the popup in from, and out to, an off-screen position with a Tweener.
 * It also keeps the list of button colliders that are switched off while the popup sits behind
 * another. The order is: awake parents the popup under the UI camera and parks it off screen;
 * start hides the top bar, then calls initBG, which begins the slide-in; after that, update moves
 * the transform along the tween each frame. Closing slides the popup out and, when that tween
 * ends, asks PopupManager to close it; tutorial reports are sent on open, close and closed-out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using System;

public abstract class PopupBase : MonoBehaviour
{

	private const int TITLE_TEXT_W = 745;
	private const int TITLE_TEXT_H = 150;
	protected const int REQUIREMENT_SPACING = 210;
	protected const int CORNER_ROUNDING = 50;
	protected const int CORNER_ROUNDING_2X = CORNER_ROUNDING*2;
	/// <summary>
	/// Off-screen parking spot 2000 units to the left; both transitions tween between this point
	/// and the origin.
	/// </summary>
	protected static Vector3 HIDDEN_POSITION = Vector3.left*2000;
	
	protected Vector3 _SavedRelativePos;

	public UIPanel _Panel;
	public UIButton _CloseButton;
	public UILabel _TitleLabel;

	protected Tweener _TransitionTween;
	/// <summary>
	/// Set by the slide-in tween's callback, so that transitionInEnded runs at the start of the
	/// next update rather than inside the tween update.
	/// </summary>
	protected bool _TransitionedInThisUpdate;

	/// <summary>
	/// Top bar depth saved by showTopbar. It is null until showTopbar has run, and in that case
	/// hideTopbar leaves the depth alone.
	/// </summary>
	protected int? topPanelOriginalDepth;

	/// <summary>
	/// Colliders registered by addButton and toggled together by becameCurrentPopup and
	/// becameBackgroundPopup. The list is created in awake, so addButton called before then records
	/// nothing.
	/// </summary>
	protected List<Collider> _Buttons;
	protected int _Depth;

	public bool transitioning 
	{
		// True only while a transition tween exists and is still animating; closePressed uses this
		// to ignore a close mid-slide.
		get { return _TransitionTween != null && _TransitionTween.animating; }
	}

	protected virtual Vector3 getStartOffsetPosition()
	{
		return Vector3.left+_SavedRelativePos;
	}
	
	public static string Capitalize( string value )
	{
		// Upper-cases the first character and lower-cases the rest, so hELLO wORLD becomes Hello
		// world. Null or empty input is returned unchanged.
		return (string.IsNullOrEmpty(value)) ? value : char.ToUpper(value.First()) + value.Substring(1).ToLower();
	}

	public int depth
	{
		get { return _Depth; }
	}
	
	void Awake()
	{
		awake();
	}

	void Start()
	{
		start();
	}

	protected virtual void Update()
	{
		update();
	}

	protected virtual void LateUpdate()
	{
		lateUpdate();
	}

	public virtual void clean() 
	{

	}

	/// <summary>
	/// The popup's own panel gets depth i, and every UIPanel found under this object gets i + 1, so
	/// nested panels draw above the popup background.
	/// </summary>
	public virtual void setDepth( int i )
	{
		_Panel.depth = i;
		_Depth = i;

		UIPanel[] tmp = gameObject.GetComponentsInChildren<UIPanel>();
		for(int i1 = 0, len = tmp.Length; i1 < len; ++i1){
			tmp[i1].depth = _Panel.depth + 1;
		}

	}

	protected virtual void awake()
	{
		_Buttons = new List<Collider>(5);

		// Parenting under the UI camera puts every popup in the same UI space. An anchored popup
		// has its UIAnchor disabled so the anchor no longer moves the transform, and it is scaled
		// to 0.7.
		transform.parent = GlobalScope.UICamera.transform;

		UIAnchor _UIAnchor = transform.GetComponent<UIAnchor>();
		if (_UIAnchor != null)
		{
			_UIAnchor.enabled = false;
			transform.localScale = Vector3.one*0.7f;
		}
		else
		{
			transform.localScale = Vector3.one;
		}

		// Parks the popup off screen until initBG starts the slide-in.
		transform.localPosition = HIDDEN_POSITION;
	}

	protected virtual void start()
	{
		// The top bar is hidden before initBG runs, so a subclass that wants it shown calls
		// showTopbar from its initBG.
		hideTopbar ();

		initBG();
	}

	protected virtual void hideTopbar()
	{
		GeneralManager.instance.dispatch(new BaseEvent("HideTopBar", null, null));
		if (topPanelOriginalDepth.HasValue) 
		{
			GeneralManager.instance.topPanel.PanelDepth = topPanelOriginalDepth.Value;
		}
	}

	protected virtual void showTopbar()
	{
		GeneralManager.instance.dispatch (new BaseEvent ("ShowTopBar", null, null));
		topPanelOriginalDepth = GeneralManager.instance.topPanel.PanelDepth;
		// Lifts the top bar to this popup's depth so it draws in the same layer; hideTopbar
		// restores the previous depth.
		GeneralManager.instance.topPanel.PanelDepth = this.depth;
	}

	protected virtual void transitionInEnded()
	{
		TutorialManager.reportPopupOpened( this.GetType() );
	}
	
	protected virtual void transitionOutEnded()
	{
		// Runs when the slide-out tween finishes, so the popup is removed only after it has left
		// the screen.
		PopupManager.instance.closePopupImmediate(this);

		TutorialManager.reportPopupClosedOut( this.GetType() );
	}
	
	protected virtual void update()
	{
		if (_TransitionedInThisUpdate)
		{
			// Fires the call deferred by delayedTransitionInEnded; clearing the flag keeps it from
			// firing again.
			transitionInEnded();
			_TransitionedInThisUpdate = false;
		}

		// Only x and y follow the tween; z keeps its current value.
		if (_TransitionTween != null && _TransitionTween.animating)
		{
			_TransitionTween.update(true);
			Vector3 curPos = transform.localPosition;
			curPos.x = _TransitionTween.progression.x;
			curPos.y = _TransitionTween.progression.y;
			transform.localPosition = curPos;
		}
	}
	
	protected void delayedTransitionInEnded()
	{
		_TransitionedInThisUpdate = true;
	}
	
	protected virtual void lateUpdate()
	{
	}
	
	protected virtual void initBG()
	{
		if (_CloseButton != null)
			addButton(_CloseButton.gameObject);
		
		_TransitionTween = new Tweener();
		// Slides from HIDDEN_POSITION to the origin over 0.5 seconds. The close button is
		// registered first so it is toggled along with the other buttons.
		_TransitionTween.easeFromTo(HIDDEN_POSITION, Vector3.zero, 0.5f, getTransitionInEasing(), delayedTransitionInEnded);
	}

	/// <summary>
	/// Registers the GameObject's collider once; objects without a collider are ignored. When scale
	/// is set, a ColliderScaler is added unless one is already present.
	/// </summary>
	protected void addButton(GameObject g,bool scale = false)
	{
		Collider col = g.GetComponent<Collider>();
		if (_Buttons != null && col != null && !_Buttons.Contains(col))
		{
			_Buttons.Add(col);
			if (scale && col.gameObject.GetComponent<ColliderScaler>() == null)						
				col.gameObject.AddComponent<ColliderScaler>();
		}
	}

	public virtual void adjustOritentation()
	{
	}
	
	public virtual void closePressed()
	{
		// A close during a transition is ignored, but the click sound still plays.
		if (!transitioning) 
		{
			closePopup ();
			hideTopbar ();
		}
		AudioManager.playOneShotTotal (AudioManager.ID_SFX_MENU_CLICK);
	}
	
	public virtual void closePopup() 
	{
		AudioManager.sendPopupVisible (false);
		// Buttons are disabled before the slide-out so nothing can be pressed while the popup
		// leaves. A new tween replaces any running one and starts from the current position.
		becameBackgroundPopup();
		_TransitionTween = new Tweener();
		_TransitionTween.easeFromTo (transform.localPosition, HIDDEN_POSITION, 0.5f, getTransitionOutEasing (), transitionOutEnded);
		clean();

		TutorialManager.reportPopupClosed( this.GetType() );
	}

	protected virtual Tweener.TweenDelegate getTransitionOutEasing() 
	{
		return new Tweener.TweenDelegate(Easing.BackEaseIn);
	}

	protected virtual Tweener.TweenDelegate getTransitionInEasing() 
	{
		return new Tweener.TweenDelegate(Easing.BackEaseOut);
	}
	/// <summary>
	/// Lays out the booster buttons for the level about to start, counting only non-null entries
	/// from its booster list. Separation grows as fewer boosters are valid: three valid gives 220 +
	/// 2*40 = 300 and firstOffsetX = -(2*300)/2 = -300, so x = -300, 0 and 300. Every button is
	/// positioned and registered; when enabled, buttons past the valid count get a null entry.
	/// </summary>
	protected void setConsuButtons( bool _enabled, bool sparkle, ConsumableButtonPopup[] _BoosterButtons, float _BoosterButtonBaseY )
	{
		if (_BoosterButtons == null || _BoosterButtons.Length == 0) {
			return;
		}

		//!  atually it's the last completed level that affects the offers
		int currentLevel = GeneralManager.lastCompletedLevelID;

		Level aux = GeneralManager.LoadTiledLevel (GeneralManager.instance.levelIDToStart);
		com.valnoza.config.generated.ConsumablesEntry[] boosterIds = aux.getBoosters();
		
		List<com.valnoza.config.generated.ConsumablesEntry> validBoosterIds = new List<com.valnoza.config.generated.ConsumablesEntry>(3); // maximum valid boosters
		for (int i = 0; i < boosterIds.Length; i++) 
		{
			com.valnoza.config.generated.ConsumablesEntry booster = boosterIds[i];
			if (booster != null) 
			{
				validBoosterIds.Add(booster);
			}
		}
		
		int validBoosterCount = validBoosterIds.Count;
		int buttonSeparation = 220 + (5 - validBoosterCount) * 40;
		int firstOffsetX = -((validBoosterCount - 1) * buttonSeparation) / 2;
		
		for (int i = 0; i < _BoosterButtons.Length; i++) 
		{
			ConsumableButtonPopup button = _BoosterButtons[i];
			Vector3 local = button.transform.localPosition;
			local.x = firstOffsetX + i * buttonSeparation;
			button.transform.localPosition = local;
			addButton(button.gameObject);

			button.gameObject.SetActive ( _enabled );
			if (_enabled) 
			{
				
				com.valnoza.config.generated.ConsumablesEntry boosterEntry = i < validBoosterCount ? validBoosterIds[i] : null;
				
				if (i < validBoosterCount && boosterEntry != null) 
				{
					// A booster is unlocked when the last completed level plus two exceeds its
					// unlock level (last completed 4 and unlock level 5 gives 6 > 5). It is also
					// unlocked when the unlock level is exactly one above the level being started.
					bool unlocked = currentLevel+2 > boosterEntry.UnlockAtLevel || boosterEntry.UnlockAtLevel == GeneralManager.instance.levelIDToStart+1;
					button.setItemFromEntry(boosterEntry, sparkle, unlocked);
				}
				else
				{
					button.setItemFromEntry(null,sparkle,false);
				}
			}

		}
	}

	/// <summary>
	/// Re-enables every registered collider, skipping null entries.
	/// </summary>
	public virtual void becameCurrentPopup() 
	{
		if (_Buttons != null)
		{
			for (int i = 0; i < _Buttons.Count; ++i) 
			{
				Collider col = _Buttons[i];
				if (col != null) 
				{
					col.enabled = true;						
				}
			}
		}
	}

	public virtual void becameBackgroundPopup() 
	{
		if (_Buttons != null)
		{
			for (int i = 0; i < _Buttons.Count; ++i) 
			{
				Collider col = _Buttons[i];
				if (col != null) 
				{
					col.enabled = false;						
				}
			}
		}
	}
	

}
