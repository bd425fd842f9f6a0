/*
 * Asks the running game to turn random tiles into supers, the count taken from the config Power,
 * and needs no target cell. Achievement tracking through base.apply runs only when
 * setSuperifyTargets reports success, and apply returns that same result.
 */
using UnityEngine;


class Maraca : ConsumableItem
{
	int					_Objectives;
	public Maraca(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{
	}

	public override bool apply()
	{
		// makeRandomSupers runs before the check, whatever setSuperifyTargets then returns.
		GameManager.instance.game.makeRandomSupers(_Conf.Power);
		if (GameManager.instance.game.setSuperifyTargets())
		{
			base.apply();
			return true;
		}
		return false;
	}

	public override void highlight()
	{
		
		
	}

	bool tileQualifies(Tile other)
	{
		return other != null && !other.super && other.getSpecialBits() == 0 && (_Objectives & other.getColorBits()) > 0;
	}

	void updateObjetives()
	{
		if (GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.currentLevel != null) 
		{
			_Objectives = GameManager.instance.game.currentLevel.objectiveBits;
			if (GameManager.instance.game.bossTile != null) 
			{
				_Objectives |= GameManager.instance.game.bossTile.getColorBits();
			}
		}
	}

	public override void update()
	{
	}

	public override void playEffect()
	{
		GameObject visual = PowerUpsPool.Instance.GetMicrofono();
		visual.SetActive(true);
	}

	public override bool needsPointer()
	{
		return false;
	}

	public override bool canBeSource (GridPos pos)
	{
		return false;
	}
}
