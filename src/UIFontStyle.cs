/*
 * Bare UILabel subclass whose settings UILabelCustom copies as a style.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFontStyle : UILabel 
{
	

}
