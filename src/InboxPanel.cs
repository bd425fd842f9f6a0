/*
 * One message row in the inbox list. composeContent sets the text, icon and accept button from the
 * message type code, and the two click methods pass this row to AcceptCallback or CancelCallback.
 * For heart messages, Update checks every frame whether hearts are full, so the accept button
 * hides and the full notice appears once no more hearts can be taken.
 */
using UnityEngine;

public class InboxPanel : ListObject 
{
	private const string ICON_LIFE = "redheart";
	private const string ICON_KEY = "facebook_frame_unknown";
	private const string ICON_INVITE = "silver_reward_300";
	private const int OFFSET_X_ACCEPT_ONLY = 106;
	
	public delegate void InboxCallback(InboxPanel inboxPanel);
	
	public InboxCallback AcceptCallback = null;
	public InboxCallback CancelCallback = null;
	
	public UISprite _ItemSprite;
	public FriendButton _ProfileFrame;
	public UILabel  _TextContent;
	public UILabel _TextExtra;
	public UIButton _CloseButton;
	public UIButton _AcceptButton;

	// Compare MessageType
	protected int _MsgType = -1;
	
	private float textContentPosYOrig;
	private float textContentPosYAbove;
	private float posXAcceptOnlyButton;
	
	protected override void Awake()
	{
		_TextContent.text = "-";
		_TextExtra.text = string.Empty;

		// load original values
		base.Awake();
	}
	private void Update()
	{
		// Heart Request
		if(_MsgType == 0)
		{
			bool isHeartsFull = HeartManager.instance.isHeartsFull();
			// Switches only when they disagree: the button is active while hearts are full, or
			// inactive while they are not.
			if(isHeartsFull == _AcceptButton.gameObject.activeSelf)
			{
				_AcceptButton.gameObject.SetActive(!isHeartsFull);
				_TextExtra.gameObject.SetActive(isHeartsFull);
			}
			
			_AcceptButton.enabled = !isHeartsFull;
			relocateForAcceptButtonOnly();
		}
		
		// Inviation Reward
		else if(_MsgType == 2)
		{
			relocateForAcceptButtonOnly();
		}
	}

	/// <summary>
	/// The getter reads the accept button's visibility, while the setter changes only the enabled
	/// flag of both buttons.
	/// </summary>
	public override bool locked {
		
		// check if accept button is shown
		get { return (!_AcceptButton.gameObject.activeSelf); }
		
		// disable close and accept button, if locked
		set 
		{
			_CloseButton.enabled = !value;
			_AcceptButton.enabled = !value;
		}
	}

	public void messageCloseClicked()
	{
		// With no callback set, the click does nothing.
		if(CancelCallback != null)
		{
			CancelCallback(this);
		}
	}

	public void messageAcceptClicked()
	{
		if(AcceptCallback != null)
		{
			AcceptCallback(this);
		}
	}

	public void clean()
	{
	}

	public virtual void composeContent(InboxMessage message)
	{
		// HEART
		_MsgType = message.messageType;
		// Type codes: 0 heart, 1 heart request, 2 key, 3 key request, 5 invitation reward; any
		// other code changes only the image. _MsgType is stored first so that Update follows the
		// same type.
		switch (_MsgType) 
		{			
		case 0:
			// The sender name is upper-cased and "1" is passed as the heart count.
			_TextContent.text = TextManager.Instance.getText("TID_MESSAGE_HEART", new string[] {message.senderName.ToUpper(), "1"}, false);

			_TextExtra.text = TextManager.Instance.getText("TID_MESSAGE_HEART_FULL", false);
			
			relocateForAcceptButtonOnly();
			
			// if only one heart allowed, disable the button
			bool isHeartsFull = HeartManager.instance.isHeartsFull();
			_AcceptButton.enabled = !isHeartsFull;
			
			_TextExtra.gameObject.SetActive(isHeartsFull);
			
			_ItemSprite.spriteName = ICON_LIFE;
			
			relocateTextForLivesAmount(isHeartsFull);
			
			break;
			
		case 1:
			
			_ItemSprite.spriteName = ICON_LIFE;
			_TextContent.text = TextManager.Instance.getText("TID_MESSAGE_HEART_REQUEST", new string[] {message.senderName.ToUpper()}, false);
			
			_AcceptButton.gameObject.SetActive(true);
			
			break;
			
		case 2:
			_TextContent.text = TextManager.Instance.getText("TID_MESSAGE_KEY", new string[] {message.senderName.ToUpper()}, false);
			
			relocateForAcceptButtonOnly();

			_AcceptButton.gameObject.SetActive(true);
			
			// prepare for key icon
			_ItemSprite.spriteName = ICON_KEY;
			
			break;
			
		case 3:
			
			_TextContent.text = TextManager.Instance.getText("TID_MESSAGE_KEY_REQUEST", new string[] {message.senderName.ToUpper()}, false);
			
			_AcceptButton.gameObject.SetActive(true);
			
			// prepare for key icon
			_ItemSprite.spriteName = ICON_KEY;
			
			break;
			
		case 5:
			
			_TextContent.text = TextManager.Instance.getText("TID_MESSAGE_INVITATION_REWARD", false);
			
			// prepare for invite icon
			_ItemSprite.spriteName = ICON_INVITE;
			
			break;
		}
		
		// Runs for every message type, including unknown codes.
		setImage(message.senderPic);
	}

	private void relocateForAcceptButtonOnly()
	{
	}

	private void relocateTextForLivesAmount(bool full)
	{
	}
	
	public virtual void setImage(string url)
	{
		_ProfileFrame.setImage (url, -1);
	}
	
}
