/*
 * Wraps an existing NGUI button object, given through its InteractiveObject or found by a dotted
 * path, and exposes its label, optional second label, sprite and active state. Both constructors
 * take the path's last segment as the button name and the one before it as the parent name, then
 * look up the child "Label" and the optional "LabelTwo". The label text is looked up through
 * TextManager and capitalized, or used as given when useTID is false.
 */
using UnityEngine;
public class TextButton
{
	private InteractiveObject _InteractiveObject;

	private string _name = string.Empty;
	private string _parentName = string.Empty;

	private UILabel _Label;
	private UILabel _LabelTwo;
	private UISprite _Sprite;
	private UIButton _Button;
	private GameObject _Gameobj;

	/// <summary>
	/// The path needs at least two dot-separated segments; this constructor only stores them, since
	/// the object comes from buttonIO.
	/// </summary>
	public TextButton(string buttonUrl, InteractiveObject buttonIO, string tid = "", bool useTID = true)
	{
		_InteractiveObject = buttonIO;

		string[] urlArray = buttonUrl.Split('.');
		_name = urlArray[urlArray.Length - 1];
		_parentName = urlArray[urlArray.Length - 2];

		_Gameobj = buttonIO.gameObject;
		_Sprite = _Gameobj.GetComponent<UISprite>();

		_Label = _Gameobj.transform.FindChild("Label").GetComponent<UILabel>();
		_Button = _Gameobj.GetComponent<UIButton>();
		if (_Gameobj.transform.FindChild("LabelTwo") != null)
		{
			_LabelTwo = _Gameobj.transform.FindChild("LabelTwo").GetComponent<UILabel>();
		}

		if (TextManager.Instance != null)
		{
			if (_Label != null)
			{
				if (useTID)
				{
					_Label.text = PopupBase.Capitalize(TextManager.Instance.getText(tid));
				}
				else
				{
					_Label.text = tid;
				}
			}
			else
			{
				Debug.LogError("Could not find UILabel in " + buttonUrl);
			}
		}
		else
		{
			Debug.LogError("Could not find TextManager");
		}

		if (_InteractiveObject == null)
		{
			Debug.LogError("Could not find InteractiveObject in " + buttonUrl);
		}
	}

	/// <summary>
	/// Locates the button through GameObject.Find on the parent name and then the child by name;
	/// for example "Menu.Panel.Play" finds Panel and then its child Play.
	/// </summary>
	public TextButton(string buttonUrl, string tid = "", bool useTID = true)
	{
		_InteractiveObject = InteractiveObject.FindInteractiveObject(buttonUrl);

		string[] urlArray = buttonUrl.Split('.');
		_name = urlArray[urlArray.Length - 1];
		_parentName = urlArray[urlArray.Length - 2];

		_Gameobj = GameObject.Find(_parentName).transform.Find(_name).gameObject;
		_Sprite = _Gameobj.GetComponent<UISprite>();

		_Label = _Gameobj.transform.FindChild("Label").GetComponent<UILabel>();
		_Button = _Gameobj.GetComponent<UIButton>();
		if (_Gameobj.transform.FindChild("LabelTwo") != null)
		{
			_LabelTwo = _Gameobj.transform.FindChild("LabelTwo").GetComponent<UILabel>();
		}

		if (TextManager.Instance != null)
		{
			if (_Label != null)
			{
				if (useTID)
				{
					_Label.text = PopupBase.Capitalize(TextManager.Instance.getText(tid));
				}
				else
				{
					_Label.text = tid;
				}
			}
			else
			{
				Debug.LogError("Could not find UILabel in " + buttonUrl);
			}
		}
		else
		{
			Debug.LogError("Could not find TextManager");
		}

		if (_InteractiveObject == null)
		{
			Debug.LogError("Could not find InteractiveObject in " + buttonUrl);
		}
	}

	public virtual void clean()
	{
		_InteractiveObject = null;
		_name = string.Empty;
		_parentName = string.Empty;

		_Label = null;
		_LabelTwo = null;
		_Sprite = null;
		_Button = null;
		_Gameobj = null;
	}

	public GameObject gameObject { get { return _Gameobj; } }

	public bool visible
	{
		get
		{
			return _Gameobj.activeSelf;
		}
		set
		{
			_Gameobj.SetActive(value);
		}
	}

	public string text
	{
		get
		{
			return _Label.text;
		}
		// The setter always capitalizes, even when the constructor stored raw text because useTID
		// was false.
		set
		{
			_Label.text = PopupBase.Capitalize(value);
		}
	}
	
	/// <summary>
	/// Reads as empty and ignores writes when the button has no LabelTwo child.
	/// </summary>
	public string textTwo
	{
		get
		{
			return (_LabelTwo != null) ? _LabelTwo.text : string.Empty;
		}
		set
		{
			if (_LabelTwo != null)
			{
				_LabelTwo.text = PopupBase.Capitalize(value);
			}
		}
	}
	
	public string spriteName
	{
		get
		{
			return _Sprite.spriteName;
		}
		set
		{
			_Sprite.spriteName = value;
		}
	}

	public UISprite sprite
	{
		get { return _Sprite; }
		set { _Sprite = value; }
	}

	public UIButton uiButton
	{
		get { return _Button; }
		set { _Button = value; }
	}

	/// <summary>
	/// Acts on the InteractiveObject's game object, whereas visible acts on the stored button
	/// object.
	/// </summary>
	public void setActive(bool value)
	{
		_InteractiveObject.gameObject.SetActive(value);
	}
	
	public InteractiveObject interactiveObject
	{
		get { return _InteractiveObject; }
	}
}
