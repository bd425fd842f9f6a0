/*
 * Banner variant of the objective button: it finds its sprite and label on its own object and
 * shows the score in white. Unlike the base class, a zero requirement on a boss tile shows the
 * post-game win or lose line.
 */
using UnityEngine;

public class ObjectivesButtonBanner : ObjectivesButton {

	public override void getReferences()
	{
		_Sprite = gameObject.GetComponent<UISprite>();
		_ScoreLabel = gameObject.GetComponentInChildren<UILabel>();
	}
	
	public override void setScore(int collected , int required, int originalRequired = 0)
	{
        // References are fetched again on every call, so setScore works even if it runs before
        // Awake.
        getReferences(); 

		if( required==0 )
		{
			_ScoreLabel.color = Color.white;
			
			if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
			{
				SetPostGameLabelBoss();
			}
			else
			{
				_ScoreLabel.text = collected.ToString();
			}
		}
		else
		{
			_ScoreLabel.color = Color.white;

			_HalveAnim = (originalRequired>required);
			_Required = required;
			_OrigRequired = originalRequired;

			if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
			{
				SetPostGameLabelBoss();
			}
			else
			{
				if(_HalveAnim)
				{
					_ScoreLabel.text = collected.ToString()+"/"+originalRequired.ToString();
				}
				else
				{
					_ScoreLabel.text = collected.ToString()+"/"+required.ToString();
				}
			}
		}
		_ScoreLabel.gameObject.SetActive(true);
	}
}
