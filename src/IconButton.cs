using UnityEngine;

/// <summary>
/// A button without labels, found by its "Parent.Child" path: the sprite, the NGUI button and the
/// InteractiveObject that delivers its clicks. Subclasses reach the fields directly.
/// </summary>
public class IconButton
{
	protected InteractiveObject _InteractiveObject;

	protected string _name = string.Empty;
	protected string _parentName = string.Empty;

	protected UISprite _Sprite;
	protected UIButton _Button;
	protected GameObject _Gameobj;

	/// <summary>
	/// Only the last two parts of the path are used, as in TextButton; the parent is found by name in
	/// the scene and the child by name under it. spriteName, when given, replaces the sprite shown.
	/// </summary>
	public IconButton(string buttonUrl, string spriteName = null)
	{
		_InteractiveObject = InteractiveObject.FindInteractiveObject(buttonUrl);

		string[] urlArray = buttonUrl.Split('.');
		_name = urlArray[urlArray.Length - 1];
		_parentName = urlArray[urlArray.Length - 2];

		_Gameobj = GameObject.Find(_parentName).transform.Find(_name).gameObject;
		_Sprite = _Gameobj.GetComponent<UISprite>();
		_Button = _Gameobj.GetComponent<UIButton>();

		if (spriteName != null && _Sprite != null)
		{
			_Sprite.spriteName = spriteName;
		}

		if (_InteractiveObject == null)
		{
			Debug.LogError("Could not find InteractiveObject in " + buttonUrl);
		}
	}

	public GameObject gameObject { get { return _Gameobj; } }

	public InteractiveObject interactiveObject
	{
		get { return _InteractiveObject; }
	}
}
