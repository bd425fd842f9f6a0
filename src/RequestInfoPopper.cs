/*
 * Shows a self-destroying banner that reports how many requests went out and whether any failed.
 * The static show loads the prefab and calls set, which parents it under the UI root, picks the
 * text and starts a 3 s slide-in with fadeOut as the tween's callback. fadeOut starts a 2 s slide
 * back down. Update copies the tween value into the anchor offset each frame and destroys the
 * object once the tween is no longer animating.
 */
using UnityEngine;
using SimpleJSON;
/**
* The popup to show when the request information was opened to indicate that the request wasn't sent to all people.
**/
public class RequestInfoPopper : MonoBehaviour {
  private const string PREFAB_NAME = "RequestInfoPopper";

  public UILabel _Label;
  public UISprite _BG;
  public UIAnchor _Anchor;

  private Tweener _Tween;

  private void set(int success, JSONArray fails) {
    _Anchor.container      = GeneralManager.GetUIParent().gameObject;
    _Anchor.uiCamera       = GeneralManager.GetUIParent().GetComponent<Camera>();
    transform.parent       = _Anchor.container.transform;
    transform.localScale   = Vector3.one;
    // Starts one background height lower, matching the tween's start value, so the first frame
    // doesn't jump.
    _Anchor.pixelOffset    = new Vector2(0, -_BG.height);
    _Tween                 = new Tweener();
    _Tween.easeFromTo((Vector2)new Vector2(0, -_BG.height), Vector2.zero, 3.0f, Easing.QuintEaseOut, fadeOut);

    // An empty fails array counts as full success whatever success is; otherwise the reason line
    // is appended to either message.
    if (fails.Count == 0) {
      _Label.text = TextManager.Instance.getText("TID_REQUEST_INFO_ALL_SUCCESS");
    } else {
      if (success == 0) {
        _Label.text = TextManager.Instance.getText("TID_REQUEST_INFO_ALL_FAIL");
      } else {
        _Label.text = TextManager.Instance.getText("TID_REQUEST_INFO", new string[] { success.ToString() });
      }
      _Label.text += "\n\n" + TextManager.Instance.getText("TID_REQUEST_FAIL_REASON");
    }
  }

  private void fadeOut() {
    _Tween.easeFromTo(Vector2.zero, new Vector2(0, -_BG.height), 2.0f, Easing.QuintEaseIn, null);
  }

  private void Update() {
    if (_Tween != null) {
      _Tween.update(true);
      _Anchor.pixelOffset = (Vector2)_Tween.progression;
      if (!_Tween.animating) {
        Destroy(gameObject);
      }
    }
  }

  public static void show(int success, JSONArray fails) {
    RequestInfoPopper popper = Instantiate<RequestInfoPopper>(Resources.Load<RequestInfoPopper>(PREFAB_NAME));
    popper.set(success, fails);
  }
}
