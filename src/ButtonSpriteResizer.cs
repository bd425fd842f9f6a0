/*
 * Switches a button between two configured widths, moving its label's local x to the matching
 * position while keeping y and z.
 */
using UnityEngine;

public class ButtonSpriteResizer : MonoBehaviour
{
	public int FullWidth;
	public int ShrinkedWidth;
	public float LabelFullPosX;
	public float LabelShrinkedPosX;
	public UISprite ButtonSprite;
	public UILabel ButtonLabel;
	
	public void ToFullWidth()
	{
		ButtonSprite.width = FullWidth;
		
		// Transform positions are copied structs, so the value is read, edited and written back.
		var newPos = ButtonLabel.transform.localPosition;
		newPos.x = LabelFullPosX;
		ButtonLabel.transform.localPosition = newPos;
	}

	public void ToShrinkedWidth()
	{
		ButtonSprite.width = ShrinkedWidth;
		
		var newPos = ButtonLabel.transform.localPosition;
		newPos.x = LabelShrinkedPosX;
		ButtonLabel.transform.localPosition = newPos;
	}
}
