/*
 * Tells the player a connection failed and closes when OK is pressed. start fills the texts,
 * builds the OK button and sets the static alreadyShown flag.
 */
using UnityEngine;

public class FailedToConnectPopup : PopupBase
{
	/// <summary>
	/// The field is static, so every instance shares it, and nothing here resets it once start has
	/// run.
	/// </summary>
	private static bool _AlreadyShown = false;
	public static bool alreadyShown
	{
		get
		{
			return _AlreadyShown;
		}
	}
	
	protected Callback _OkCallback;
	protected Callback _CancelCallback;

	protected TextButton _OkButton;
	protected TextButton _CancelButton;

	protected UILabel _DescText;
	
	protected override void start()
	{
		base.start();

		_TitleLabel.text = TextManager.Instance.getText("TID_title_connection_lost");

		// The description label is found by the child path Bevel/DescText, so the popup's
		// hierarchy must keep that structure.
		_DescText = transform.Find("Bevel").Find("DescText").GetComponent<UILabel>();
		_DescText.text = TextManager.Instance.getText("TID_failed_to_connect_desc");
		
		_OkButton = new TextButton("FailedToFacebookConnectPopup.OkButton","TID_OK",true);
		_OkButton.interactiveObject.removeAllEventListeners();
		_OkButton.interactiveObject.addEventListener("OnClick", okClickedCallback);

		_AlreadyShown = true;
	}

	public override void clean()
	{
		if(_DescText != null)
		{
			_DescText = null;
		}

		if(_OkButton != null)
		{
			_OkButton.interactiveObject.removeAllEventListeners();
			_OkButton.clean();
			_OkButton = null;
		}
		
		base.clean();
	}

	public delegate void Callback();

	private void okClickedCallback(IBaseEvent baseEvent = null)
	{
		closePressed();
	}
}
