/*
 * HUD button that opens the gold shop while a sale runs and shows the sale's remaining time. Awake
 * builds the button, decides its first visibility and places it. Update hides it once the sale
 * ends and refreshes the time text. reposition chooses an anchor offset by screen orientation and
 * by whether a starter pack is available, and scales the button to match.
 */
using UnityEngine;
using SimpleJSON;

public class SalesButton : MonoBehaviour {
  private const float OFFSET_X = -0.125f;
  private const float OFFSET_Y_ALONE = -0.14f;
  private const float OFFSET_Y_LANDSCAPE = -0.52f;
  private const float OFFSET_Y_PORTRAIT = -0.24f;
  public UILabel _TimeLabel;
  private TextButton _Button;
  private UIAnchor _Anchor;

  private float timePassing;
  private bool _IsActive = true;

  public bool isActive {
    get {
      return _IsActive;
    }
  }
  
  private void Awake() {
    // Negative so the first Update fills the time label at once.
    timePassing = -1f;

    _Button = new TextButton("HudCamera.SalesButton", "TID_SALES_BUTTON_TEXT", true);
    _Button.interactiveObject.addEventListener("OnClick", salesPressed);

    bool _active = Sales.instance.hasSale() && !PostGamePopup._BackToGameAfterProgression;
    setActive(_active);
    _Anchor = GetComponent<UIAnchor>();
    reposition();
  }

  public void reposition() {
    // Example: landscape with a starter pack gives offset (-0.125, -0.52); without one, both
    // orientations use (-0.125, -0.14).
    if (ScreenSizer.isLandscape) {
      if (StarterPackManager.instance.available()) {
        _Anchor.relativeOffset = new Vector2(OFFSET_X, OFFSET_Y_LANDSCAPE);
      } else {
        _Anchor.relativeOffset = new Vector2(OFFSET_X, OFFSET_Y_ALONE);
      }
      transform.localScale = Vector3.one * ScreenSizer.portraitAspect;
    } else {
      if (StarterPackManager.instance.available()) {
        _Anchor.relativeOffset = new Vector2(OFFSET_X, OFFSET_Y_PORTRAIT);
      } else {
        _Anchor.relativeOffset = new Vector2(OFFSET_X, OFFSET_Y_ALONE);
      }
      transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
    }
    _Anchor.enabled = true;
  }

  public void setActive(bool _active) {
    _IsActive = _active;
    gameObject.SetActive(_active);
  }

  private void Update() {
    if (!Sales.instance.hasSale()) {
      setActive(false);
    }
    if (timePassing < 0) {
      _TimeLabel.text = Sales.instance.getRemainingTimeString();
      // The label is refreshed roughly every five seconds instead of every frame.
      timePassing = 5f;
    }

    timePassing -= Time.deltaTime;
  }

  private void salesPressed(IBaseEvent baseEvent = null) {
    if (!PopupManager.instance.isPopupOpen() && !SceneLoader.IsLoading && !PostGamePopup._BackToGameAfterProgression) {
      // The shop opens only if the tutorial lets the AddGold button through.
      if (TutorialManager.handleButton("AddGold")) {
        PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
      } 
    }
  }
}
