using UnityEngine;
using GeneralParent;

/// <summary>
/// Slides in from the anchored screen edge while a consumable is selected, and pushes the booster
/// and pause anchors aside by the same amount as it moves.
/// </summary>
public class BoosterBottomPanel : MonoBehaviour
{
	private enum State 
	{
		STATE_DOWN,
		STATE_UP,
		STATE_MOVING_UP,
		STATE_MOVING_DOWN,
	};
	/// <summary>
	/// Relative anchor offsets: HIDDEN_COORD keeps the panel off-screen, VISIBLE_COORD shows it
	/// just inside the edge.
	/// </summary>
	private const float HIDDEN_COORD = -0.15f;
	private const float VISIBLE_COORD = 0.015f;
	
	// Referenzen für objekte im Panel
	public UILabel _Label;
	public UISprite _ItemIcon;
	public IconButton _ItemIconButton;
	public UIAnchor _Anchor;
	public Transform _BubbleParent;
	public ConsumableItem _Item;
	public Transform _YesButtonT;
	public Transform _NoButtonT;

	// aktueller Status, sowie tween und bubble tween
	private State _State = State.STATE_DOWN;
	private Tweener _Tween = null;
	private Tweener _BubbleTween = null;

	// side = die Seite der Anchor, wo das Element rausschaut (Links, Oben, Unten, Rechts..)
	private UIAnchor.Side _Side;

	// relative Koordinaten für die Anchor in Durchsichtigem Zustand und in verdecktem Zustand
	private float _From = HIDDEN_COORD;
	private float _To = VISIBLE_COORD;
	
	// Rotation des Parents
	private Quaternion _Rotation;
	private IconButton _Yes;
	private IconButton _No;

	private UIAnchor _BoosterAnchor;
	private UIAnchor _PauseAnchor;

	private void Awake()
	{
		_BubbleTween = new Tweener();
		_BubbleParent.localScale = Vector3.zero;
		_BubbleParent.gameObject.SetActive(false);

		_Yes = new IconButton("BoosterPanel.Yes");
		_No = new IconButton("BoosterPanel.No");

		_Yes.interactiveObject.addEventListener("OnClick", useBoosterClicked);
		_No.interactiveObject.addEventListener("OnClick", cancelBoosterClicked);
	}

	// prüft, ob ein item gesetzt wurde
	public bool isOpen()
	{
		return (_Item != null);
	}

	// setzt das Booster panel auf den Status auf open bzw sobald dem Tween
	// und prüft auf screen orientation, damit das panel sich automatisch anpasst
	public void setItem(ConsumableItem c, UIAnchor boosterAnchor, UIAnchor pauseAnchor)
	{
		_BoosterAnchor = boosterAnchor;
		_PauseAnchor = pauseAnchor;
		_Item = c;

		adjustScreenOrientation();

		_ItemIconButton = new IconButton("BoosterPanel.IconHolder.Icon");
		_ItemIconButton.interactiveObject.addEventListener("OnClick", boosterInfoClicked);

		makeTween();
	}
	
	// Panel tween erzeugen
	private void makeTween()
	{
		_Tween = new Tweener();
		_Tween.easeFromTo(Vector3.right * _From, Vector3.right * _To, 0.55f, Easing.Linear);
		_Tween.update(true);
	}

	// baut auch end werte (from, to), je nachdem, ob geöffnet/geschlossen werden soll
	private void setStartValues()
	{
		// With no item the panel closes; with an item it opens, refreshing icon and hint text
		// first so they show during the slide.
		if (_Item == null)
		{
			// A panel already down stays STATE_DOWN, so no moving state is left hanging when
			// nothing is animated.
			if (_State != State.STATE_DOWN)
				_State = State.STATE_MOVING_DOWN;
			_To = HIDDEN_COORD;
		}
		else
		{
			if (_State != State.STATE_UP)
				_State = State.STATE_MOVING_UP;
			_To = VISIBLE_COORD;
			_ItemIcon.spriteName = _Item.getIcon();
			_Label.text = _Item.getHintText();
		}
	}

	private void Update()
	{
		// tween weiterführen, bis er fertig ist
		if (_Tween != null)
		{
			// falls tween aktiv ist....
			if (_Tween.animating == true)
			{
				// anchors werden aktiviert und laufen jedes frame mit
				_BoosterAnchor.enabled = _PauseAnchor.enabled = true;
				// While animating, the anchors must re-run every frame to follow the offsets; once
				// finished they go back to runOnlyOnce.
				_BoosterAnchor.runOnlyOnce = _PauseAnchor.runOnlyOnce = false;
				_Tween.update(true);
				setAnchorValues();
			}
			else
			{
				_BoosterAnchor.enabled = _PauseAnchor.enabled = true;
				_BoosterAnchor.runOnlyOnce = _PauseAnchor.runOnlyOnce = true;
				_Tween = null;	

				// setzt status
				if (_State == State.STATE_MOVING_UP)
					_State = State.STATE_UP;
				else if (_State == State.STATE_MOVING_DOWN)
					_State = State.STATE_DOWN;
			}
		}

		// für die bubble
		if (_BubbleTween != null && _BubbleTween.animating == true)
		{
			_BubbleTween.update(true);
			_BubbleParent.localScale = _BubbleTween.progression;
		}
	}

	public void useBoosterClicked(IBaseEvent baseEvent = null)
	{
		// Using the booster needs the panel fully up, the tutorial to allow it, and at least one
		// item in the inventory.
		if (_State == State.STATE_UP && TutorialManager.handleButton("UseConsumable") && PlayerProfile.Instance.Inventory.getItemCount(_Item.getItemID()) > 0)
		{
			_BubbleParent.gameObject.SetActive(false);
			GameManager.instance.game.tryApplyBooster();
		}
	}

	public void cancelBoosterClicked(IBaseEvent baseEvent = null)
	{
		// Both tutorial checks must pass; the second one, with null, is evaluated only if the
		// first succeeds.
		if (_State == State.STATE_UP && TutorialManager.handleButton("CancelConsumable") && TutorialManager.handleButton(null))
		{
			GameManager.instance.game.cancelBooster();
			_BubbleParent.gameObject.SetActive(false);
		}
	}

	public void boosterInfoClicked(IBaseEvent baseEvent = null)
	{
		// Clicks during a running bubble tween are ignored, so show and hide cannot overlap.
		if (_State == State.STATE_UP && TutorialManager.handleButton("BoosterInfo") && !_BubbleTween.animating)
		{
			if (_BubbleParent.gameObject.activeSelf)
				hideInfoStart();
			else
				showStart();
		}
	}

	// schliesst die bubble nach 3 Sekunden
	private void infoShowingReady()
	{
		// Each hideInfoStart cancels every pending Invoke on this component, this timer included.
		Invoke("hideInfoStart", 3);
	}

	// eröffnet die bubble
	private void showStart()
	{
		_BubbleParent.gameObject.SetActive(true);
		_BubbleTween.easeFromTo(Vector3.zero, Vector3.one, 0.5f, Easing.BackEaseOut, infoShowingReady);
	}

	// schliesst die bubble
	private void hideInfoStart()
	{
		CancelInvoke();
		// Starts from the current scale, so closing early shrinks from wherever the bubble is.
		_BubbleTween.easeFromTo(_BubbleParent.localScale, Vector3.zero, 0.5f, Easing.BackEaseOut, infoHideReady);
	}

	// bubble entgültig verstecken
	private void infoHideReady()
	{
		_BubbleParent.gameObject.SetActive(false);

	}

	// äußerst wichtige methode! 
	// setzt die Objekte nach Richtung der Anchors
	public void adjustScreenOrientation()
	{
		if (_BoosterAnchor != null)
		{
			_BoosterAnchor.enabled = _PauseAnchor.enabled = true;
			// Anchors update every frame only while a tween is running; otherwise one pass is
			// enough.
			_BoosterAnchor.runOnlyOnce = _PauseAnchor.runOnlyOnce = (_Tween == null || !_Tween.animating);
		}

		setStartValues();
		if (ScreenSizer.isLandscape == true)
		{
			_Side = UIAnchor.Side.Right;
			// In landscape the panel is turned 90 degrees to sit on the right edge, and its
			// children are turned back upright below.
			transform.rotation = Quaternion.AngleAxis(90f, Vector3.forward);
		}
		else
		{
			_Side = UIAnchor.Side.Bottom;
			transform.rotation = Quaternion.identity;
		}

		_ItemIcon.transform.rotation =
		_Label.transform.rotation =
		_NoButtonT.transform.rotation =
		_YesButtonT.transform.rotation = Quaternion.identity;
		setAnchorValues();
	}	

	// setzt die Anchors auf ein Relativ Koordinaten, abhängig von der aktuellen Angezeigten koordinate
	// und falls vorhanden boosterAnchor/Pauseanchor auf die mindestlänge in abhängigkeit vom 
	// "VerdecktKoordinaten" und inversen relativkoordinate des eigenen Panels 
	private void setAnchorValues()
	{
		// anchor side
		_Anchor.side = _Side;

		// falls der Tween existiert, wird _From auf seinen aktuellen Stand gesetzt
		if (_Tween != null)
			_From = _Tween.progression.x;

		// falls querformat wurde gewählt..
		if (ScreenSizer.isLandscape == true)
		{
			// mindestense die hidden coords. die _From ist von negativ zu positiv gestartet
			// deswegen sind werte zwischen _From und den versteckten koords auch negativ
			// die Anchor bleiben stehen, und wenn _From die hidden coords erreicht hat,
			// kehrt die anchor um. wird wieder geschlossen, wird sie wieder auf null gesetzt, sodass
			// die Anchor "weggeschoben" wird.
			_Anchor.relativeOffset = new Vector3(-(Mathf.Min(0, _From)), 0);

			// falls der booster existiert, soll dieser sich auch gegen von selber setzen
			// ist die abgesehene distanz zwischen _From und den versteckten koords größer als 0 (werte sind hier
			// alle negativ, somit ist es umgekehrt größer als 0)
			// dann soll es den _From Wert zurückgeben
			if (_BoosterAnchor != null)
				_BoosterAnchor.relativeOffset = new Vector3(Mathf.Max(0, _From - HIDDEN_COORD), 0);
		}
		// hochformat ist das gleiche andenken, nur das es um die y Achse geht
		else 
		{
			// Example in portrait: _From = -0.05 gives the booster and pause anchors Min(0, -0.15
			// - -0.05) = -0.10, so they move up as the panel rises.
			_Anchor.relativeOffset = new Vector3(0, _From);

			if (_BoosterAnchor != null)
				_BoosterAnchor.relativeOffset =  new Vector3(0, Mathf.Min(0, HIDDEN_COORD - _From));
		}

		// falls pauseanchor existiert, wird die gesetzt
		if (_PauseAnchor != null)
			_PauseAnchor.relativeOffset = new Vector3(0, Mathf.Min(0, HIDDEN_COORD - _From));
	}
}
