using UnityEngine;

/// <summary>
/// Map HUD button of the starter pack offer: shown while the offer runs, with the time it has
/// left, and opening the StarterPackPopup. The first time the offer is seen the popup opens by
/// itself. The sales button is anchored below this one while both show.
/// </summary>
public class StarterPackButton : MonoBehaviour
{
	private const float OFFSET_X = -0.125f;
	private const float OFFSET_Y = -0.14f;
	private const float TIME_REFRESH = 5f;

	public UILabel _TimeLabel;
	private TextButton _Button;
	private UIAnchor _Anchor;

	private float timePassing;
	private bool _IsActive = true;

	private void Awake()
	{
		timePassing = -1f;

		_Button = new TextButton("HudCamera.StarterPackButton", "TID_STARTER_PACK_BUTTON_TEXT", true);
		_Button.interactiveObject.addEventListener("OnClick", starterPackPressed);

		setActive(StarterPackManager.instance.available() && !PostGamePopup._BackToGameAfterProgression);
		_Anchor = GetComponent<UIAnchor>();
		reposition();
	}

	private void Start()
	{
		if (StarterPackManager.instance.shouldShowPopup() && canOpenPopup())
		{
			PopupManager.instance.openPopup<StarterPackPopup>(PopupManager.POPUP_STARTER_PACK);
		}
	}

	public void reposition()
	{
		_Anchor.relativeOffset = new Vector2(OFFSET_X, OFFSET_Y);
		if (ScreenSizer.isLandscape)
		{
			transform.localScale = Vector3.one * ScreenSizer.portraitAspect;
		}
		else
		{
			transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
		}
		_Anchor.enabled = true;
	}

	private void setActive(bool active)
	{
		_IsActive = active;
		gameObject.SetActive(active);
	}

	private void Update()
	{
		// Bought or run out: the button goes, and the sales button moves up into its place.
		if (!StarterPackManager.instance.available())
		{
			setActive(false);
			GameObject salesButtonGO = GameObject.Find("SalesButton");
			if (salesButtonGO != null)
			{
				salesButtonGO.GetComponent<SalesButton>().reposition();
			}
			return;
		}

		if (timePassing < 0)
		{
			_TimeLabel.text = StarterPackManager.instance.getRemainingTimePlusLeftString();
			timePassing = TIME_REFRESH;
		}

		timePassing -= Time.deltaTime;
	}

	private bool canOpenPopup()
	{
		return _IsActive && !PopupManager.instance.isPopupOpen() && !SceneLoader.IsLoading && !PostGamePopup._BackToGameAfterProgression;
	}

	private void starterPackPressed(IBaseEvent baseEvent = null)
	{
		if (canOpenPopup() && TutorialManager.handleButton("AddGold"))
		{
			PopupManager.instance.openPopup<StarterPackPopup>(PopupManager.POPUP_STARTER_PACK);
		}
	}
}
