/*
 * List row holding a language with its name label and checkbox.
 */
using UnityEngine;

public class LanguageItemPanel : ListObject 
{
	public UILabel _NameLabel;
	public UIToggle		_Checkbox;
	
	[HideInInspector]
	public TextManager.LANGUAGE language;
}
