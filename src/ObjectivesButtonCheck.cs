/*
 * Objective variant that counts down: setObjetive shows the required amount, and setScore shows
 * how many are still missing.
 */
using UnityEngine;

public class ObjectivesButtonCheck : ObjectivesButton {
	

	public override void getReferences()
	{
		base.getReferences();
	}
		
	public override void setObjetive(int required, int originalRequired = 0)
	{
 		_ScoreLabel.gameObject.SetActive(true);

		if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
		{
			setPreGameLabelBoss();
		}
		else
		{
			_ScoreLabel.text = required.ToString();
		}
	}
	
	public override void setScore(int collected , int required, int originalRequired = 0)
	{		
        if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
		{
			SetPostGameLabelBoss();
		}
		else
		{
            // Clamped at zero, so collecting 12 of 10 shows 0.
            int amount = Mathf.Max(required - collected, 0);
            _ScoreLabel.text = amount.ToString();
		}
	}
}
