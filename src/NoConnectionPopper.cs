using UnityEngine;

/// <summary>
/// A note that drops in from the top edge for a few seconds when the network or the server is not
/// there. The message type picks the text: 0 connection lost, 1 offline (on the map), 2 server
/// error, 3 progress not yet saved to the server.
/// </summary>
public class NoConnectionPopper : MonoBehaviour
{
	private const string PREFAB_NAME = "NoConnectionPopper";
	private const float DROP_SECONDS = 0.5f;

	private static readonly string[] MESSAGE_TIDS = new string[]
	{
		"TID_DESC_CONNECTION_LOST",
		"TID_POPUP_CONNECT_FB_NO_CONNECTION",
		"TID_NO_CONNECTION_SERVER_ERROR",
		"TID_NO_CONNECTION_PROGRESS_NOT_SAVED"
	};

	public UILabel _Label;
	public UISprite _BG;
	public UIAnchor _Anchor;

	private Tweener _Tween;
	private float _Seconds;

	private void set(int messageType, float seconds)
	{
		_Anchor.container = GeneralManager.GetUIParent().gameObject;
		_Anchor.uiCamera = GeneralManager.GetUIParent().GetComponent<Camera>();
		transform.parent = _Anchor.container.transform;
		transform.localScale = Vector3.one;
		_Anchor.pixelOffset = new Vector2(0, _BG.height);
		_Seconds = seconds;
		_Tween = new Tweener();
		_Tween.easeFromTo((Vector2)new Vector2(0, _BG.height), Vector2.zero, DROP_SECONDS, Easing.QuintEaseOut, stay);

		int index = Mathf.Clamp(messageType, 0, MESSAGE_TIDS.Length - 1);
		_Label.text = TextManager.Instance.getText(MESSAGE_TIDS[index]);
	}

	private void stay()
	{
		_Tween.easeFromTo(Vector2.zero, Vector2.zero, _Seconds, Easing.Linear, fadeOut);
	}

	private void fadeOut()
	{
		_Tween.easeFromTo(Vector2.zero, new Vector2(0, _BG.height), DROP_SECONDS, Easing.QuintEaseIn, null);
	}

	private void Update()
	{
		if (_Tween != null)
		{
			_Tween.update(true);
			_Anchor.pixelOffset = (Vector2)_Tween.progression;
			if (!_Tween.animating)
			{
				Destroy(gameObject);
			}
		}
	}

	public static void show(int messageType = 0, float seconds = 2f)
	{
		if (GeneralManager.GetUIParent() == null)
		{
			return;
		}
		NoConnectionPopper popper = Instantiate<NoConnectionPopper>(Resources.Load<NoConnectionPopper>(PREFAB_NAME));
		popper.set(messageType, seconds);
	}
}
