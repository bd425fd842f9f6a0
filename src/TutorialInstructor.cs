/*
 * Shows the tutorial character and its message. setGuyPlacement takes a pooled Spine character for
 * the given key, parents it to a left or right holder and fills the label for that position. It
 * then starts WaitShow, which waits out an optional delay and the character's awake state before
 * tweening the panel up from its hidden position. Update drives the tween, reveals the OK button
 * after a short timer, and treats a click or new touch as okPressed, which clears the hearts
 * popup's button flag and notifies TutorialManager. hide tweens back out and passes the caller's
 * callback to the tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 This is the tutorial instructor's class.
 It plays the tutorial instructor's idle animation and contains
 the tutorial instructor's message, controlled by the Tutorial Manager.
 */
public class TutorialInstructor : MonoBehaviour
{
	/// <summary>
	/// Circular ease-out on entry and ease-in on exit, so the panel decelerates coming in and
	/// accelerates leaving.
	/// </summary>
	private static readonly Tweener.TweenDelegate EASING_IN = Easing.CircEaseOut;
	private static readonly Tweener.TweenDelegate EASING_OUT = Easing.CircEaseIn;
	private const float TWEEN_OUT_DURATION = 0.2f;
	
	/// <summary>
	/// Off-screen resting place, set in Awake; show starts from it and hide ends at it.
	/// </summary>
	protected static Vector3 HIDDEN_POSITION = new Vector3(0, -2000, 0);
	
	// The following allow the character's specific indentation:
	public const int INDENT_X = 0;
	public const int INDENT_Y_SMALL = 0;
	// Do not change these consts! The values are important!
	public const int LEFT = 0;
	public const int MIDDLE = 1;
	public const int RIGHT = 2;
	public const int LEFT_DOWN = 3;
	public const int RIGHT_DOWN = 4;
	
	/// <summary>
	/// Character keys select the pool prefab and become the animation prefix. MELODY_SCARED reuses
	/// the MELODY prefab in a Scared state, and WITHOUT_CHAR shows the text with no character.
	/// </summary>
	public const string MELODY = "expmelody";
	public const string DREAMCRACKER = "explord";
	public const string DOREMI = "expdoremi";
	public const string MELODY_SCARED = MELODY + "asus";
	public const string WITHOUT_CHAR = "withoutchar";

	public GameObject _getHeartPopup;

	// The instructor's text value.
	private string textValue = "TEST TES TSETS ETSE SET SE TSE TSETES";
	/// <summary>
	/// One-shot delay for the button: setGuyPlacement arms it, and Update activates the button once
	/// buttonTimer drops below zero, which is 0.8 after the call.
	/// </summary>
	private bool useButton = false;
	private const float BUTTON_TIME = 0.8f;
	private float buttonTimer = 0;
	/// <summary>
	/// Each label's first local position, cached on the first down placement so the DOWN_POSITION
	/// offset is never stacked.
	/// </summary>
	private Vector3? labelLeftOrigin;
	private Vector3? labelRightOrigin;
	
	public Tweener transitionTween;
	public GameObject button;

	/// The spine holder for melodies
	[Header("UI Sprites")]
	public Transform melodyHolderLeft;
	public Transform melodyHolderRight;
	public Transform doremiHolderLeft;
	public Transform doremiHolderRight;
	public Transform dreamcrackerHolderLeft;
	public Transform dreamcrackerHolderRight;
	public Transform shadow;
	public UILabel labelLeft;
	public UILabel labelMiddle;
	public UILabel labelRight;

	private static Dictionary<string, int> ew;
	
	void Awake()
	{
		transform.localPosition = HIDDEN_POSITION;
	}

	void Start()
	{
		// Finds the hearts popup by object name and sets its button flag; okPressed later clears
		// it.
		_getHeartPopup = GameObject.Find ("GetHeartsPopup");
		if(_getHeartPopup != null){
			_getHeartPopup.GetComponent<GetHeartsPopup> ().ActiveButton = true;
		}
	}

	/// Called when instructor dies.
	/**
	This method stops the object co-routines (if any are active).
	*/
	void OnDestroy() {
		StopAllCoroutines();
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if (transitionTween != null && transitionTween.animating)
		{
			// Only x and y are copied from the tween, so the local z position stays as it was.
			transitionTween.update(true);
			Vector3 tLocalPosition = transform.localPosition;
			tLocalPosition.x = transitionTween.progression.x;
			tLocalPosition.y = transitionTween.progression.y;
			transform.localPosition = tLocalPosition;
		}
		
		// The timer keeps counting down while unused; it matters only while useButton is set.
		buttonTimer -= Time.deltaTime;
		if (useButton && buttonTimer < 0) {
			button.SetActive(true);
			useButton = false;
		}

		// A click or touch start anywhere on screen counts as OK once the button is active; only
		// the first touch is checked.
		if (button.activeSelf && (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))) {
			okPressed();
		}
	}
	
	/// <summary>
	/// Vertical offset added to the cached label origin for the RIGHT_DOWN and LEFT_DOWN positions.
	/// </summary>
	protected static int DOWN_POSITION = -120;

	public void setGuyPlacement (string text, bool showButton, string character, int instructorPosition, bool shadowEnabled = true, float? delay = null)
	{
		// The second test compares by reference, bypassing Unity's overloaded == that treats
		// destroyed objects as null.
		if (this.gameObject == null || object.ReferenceEquals(this.gameObject ,null)) // Avoid ambiguous null reference exception
			return;
		
		GameObject spineHolder = null;

		switch (character) 
		{
		case MELODY:
		case MELODY_SCARED:
			spineHolder = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.MELODY);
			// Only LEFT and LEFT_DOWN use the left holder; every other position, MIDDLE included,
			// uses the right one.
			spineHolder.transform.parent = (instructorPosition.Equals(LEFT) || instructorPosition.Equals(LEFT_DOWN)) ? melodyHolderLeft : melodyHolderRight;
			break;
		case DREAMCRACKER: 
			spineHolder = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.DREAMCRACKER);
			spineHolder.transform.parent = (instructorPosition.Equals(LEFT) || instructorPosition.Equals(LEFT_DOWN)) ? dreamcrackerHolderLeft: dreamcrackerHolderRight;
			break;
		case DOREMI:
			spineHolder = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.DOREMI);
			spineHolder.transform.parent = (instructorPosition.Equals(LEFT) || instructorPosition.Equals(LEFT_DOWN)) ? doremiHolderLeft: doremiHolderRight;
			break;
		case WITHOUT_CHAR:
			break;
		default: 
			// An unknown key logs an error and leaves spineHolder null, so the text still shows
			// without a character.
			Debug.LogError ("missing character"); 
			break;
		}

		shadow.gameObject.SetActive(shadowEnabled);
		SetText(text, instructorPosition);
		useButton = showButton;
		// The button stays hidden here and is activated when the timer expires, so taps are
		// accepted only after the delay.
		button.gameObject.SetActive(false);
		if (showButton) buttonTimer = BUTTON_TIME;

		if(spineHolder != null) {
			// Pooled items are reset to an identity local transform under the new parent before
			// use.
			spineHolder.transform.localScale = Vector3.one;
			spineHolder.transform.localPosition = Vector3.zero;
			spineHolder.transform.localRotation = Quaternion.identity;

			TileAnimBase anim = spineHolder.GetComponent<TileAnimBase>();
			anim.InPopup = true;
			anim.AnimPrefix = character;
			// The starting state comes from GetCharAnimation; for example, DOREMI starts in
			// ShareHeart.
			anim.changeState(GetCharAnimation(character));
			StartCoroutine(WaitShow(anim, delay));
		}else{
			// Without a character, WaitShow only honours the delay.
			StartCoroutine(WaitShow(null, delay));
		}
	}

	public void SetText(string text, int instructorPosition){
		textValue = text;
		// The text sits opposite the character, so a character on the right fills labelLeft.
		if (instructorPosition.Equals(RIGHT) || instructorPosition.Equals(RIGHT_DOWN)) {
			labelLeft.text = textValue;
			
			// The offset is applied to the label's original position, so repeated RIGHT_DOWN calls
			// keep it at the same place.
			if (instructorPosition.Equals(RIGHT_DOWN)) {
				if (!labelLeftOrigin.HasValue) labelLeftOrigin = labelLeft.transform.localPosition;
				Vector3 tLocalPosition = labelLeftOrigin.Value;
				tLocalPosition.y += DOWN_POSITION;
				labelLeft.transform.localPosition = tLocalPosition;
			}
			
			labelLeft.gameObject.SetActive(true); 
			labelMiddle.gameObject.SetActive(false); 
			labelRight.gameObject.SetActive(false);
		}
		else if (instructorPosition.Equals(LEFT) || instructorPosition.Equals(LEFT_DOWN)) {
			labelRight.text = textValue;
			
			if (instructorPosition.Equals(LEFT_DOWN)) {
				if (!labelRightOrigin.HasValue) labelRightOrigin = labelRight.transform.localPosition;
				Vector3 tLocalPosition = labelRightOrigin.Value;
				tLocalPosition.y += DOWN_POSITION;
				labelRight.transform.localPosition = tLocalPosition;
			}
			
			labelLeft.gameObject.SetActive(false); 
			labelMiddle.gameObject.SetActive(false); 
			labelRight.gameObject.SetActive(true);
		}
		else {
			// MIDDLE and any unrecognised position end up here; the middle label is never offset.
			labelMiddle.text = textValue;
			
			labelLeft.gameObject.SetActive(false); 
			labelMiddle.gameObject.SetActive(true); 
			labelRight.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Keys that are not matched, MELODY included, fall back to Idle.
	/// </summary>
	protected virtual string GetCharAnimation(string character){
		if(character.Equals(DOREMI))
			return "ShareHeart";
		if(character.Equals(MELODY_SCARED))
			return "Scared";
		return "Idle";
	}

	/// <summary>
	/// Waits for the optional delay, then polls each frame until the animation reports awake, so
	/// the panel does not slide in before the character is ready.
	/// </summary>
	IEnumerator WaitShow(TileAnimBase anim = null, float? delay = null){
		if(delay.HasValue)
			yield return new WaitForSeconds(delay.Value);

		while(anim != null && !anim.IsAwake) yield return null;
		show();
	}
	
	public void hide (Tweener.CallBackDelegate cbd)
	{
		if (this.gameObject == null || object.ReferenceEquals(this.gameObject ,null)) // Avoid ambiguos null reference gameObject
			return;
		
		// A new Tweener replaces any running one, so hide interrupts a show and starts from the
		// current position.
		transitionTween = new Tweener();
		transitionTween.easeFromTo(transform.localPosition, HIDDEN_POSITION, TWEEN_OUT_DURATION, EASING_OUT, cbd);
	}
	
	private void show ()
	{
		if (this.gameObject == null || object.ReferenceEquals(this.gameObject ,null)) // Avoid ambiguos null reference gameObject
			return;
		
		transitionTween = new Tweener();
		// Entry always starts at HIDDEN_POSITION and runs 0.5, against 0.2 for hide.
		transitionTween.easeFromTo(HIDDEN_POSITION, Vector3.zero, 0.5f, EASING_IN, null);
	}

    public void okPressed()
    {
		// Looks the popup up again if Start found none, then clears its button flag before
		// notifying TutorialManager.
		if(_getHeartPopup == null)
			_getHeartPopup = GameObject.Find ("GetHeartsPopup");

		if(_getHeartPopup != null){
			_getHeartPopup.GetComponent<GetHeartsPopup> ().ActiveButton = false;
		}

        TutorialManager.okPressed();
    }
}
