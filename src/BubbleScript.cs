/*
 * Speech bubble that draws its label above the bubble sprite and shows text in upper case.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour
{
	public UISprite _BubbleSprite;
	public UILabel _Label;
	public UISprite[] _Tails;
	
	void Awake()
	{
		_BubbleSprite.depth = 14;
		_Label.depth = 15;
	}

	public void showTail(int c)
	{
	}

	public void say(string text)
	{
		_Label.text = text.ToUpper();
	}
}
