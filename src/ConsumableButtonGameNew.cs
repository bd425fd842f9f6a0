using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// In-game power-up button in InGameView's PowerUpsContainer. With the item owned a click hands a
/// new item of its entry to the game, which starts the booster flow; with none owned it opens the
/// purchase popup as the pre-game button does. A used item recharges for its entry's
/// RechargeTurns turns, during which the button is locked.
/// </summary>
public class ConsumableButtonGameNew : ConsumableButtonPopup
{
	protected GameConnect _Game;
	protected bool _CanUse;
	protected int _RechargeLeft;

	public void setGame(GameConnect game)
	{
		_Game = game;
	}

	/// <summary>
	/// canUse is false while a popup is open; the button then ignores clicks. A new entry for this
	/// slot drops any recharge left from the previous one.
	/// </summary>
	public override void setItemFromEntry(ConsumablesEntry e, bool canUse, bool unlocked)
	{
		if (e == null || _Entry == null || e.Id != _Entry.Id)
		{
			_RechargeLeft = 0;
		}
		_CanUse = canUse;
		if (e == null)
		{
			// An empty slot stays active: GameConnect parks it under the pool holder, and
			// InGameView.setEnabled still reaches its collider.
			_Entry = null;
			_Unlocked = false;
			return;
		}
		base.setItemFromEntry(e, canUse, unlocked);
		updateRecharge();
	}

	public void setUsed()
	{
		if (_Entry != null)
		{
			_RechargeLeft = _Entry.RechargeTurns;
		}
		updateRecharge();
	}

	public void turnUsed()
	{
		if (_RechargeLeft > 0)
		{
			_RechargeLeft--;
			updateRecharge();
		}
	}

	public override void onClick()
	{
		if (_Entry == null || _Game == null)
		{
			return;
		}

		if (!_Unlocked)
		{
			showPopper();
			return;
		}

		if (!_CanUse || _RechargeLeft > 0)
		{
			return;
		}

		// With none owned the base opens the purchase popup; the tutorial check is made there.
		if (PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id) == 0)
		{
			base.onClick();
			return;
		}

		if (TutorialManager.handleButton(_Entry.Id))
		{
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
			_Game.consuClicked(ConsumableItem.getNewItem(_Entry));
		}
	}

	private void updateRecharge()
	{
		if (_Entry != null && _LockOverlay != null)
		{
			_LockOverlay.gameObject.SetActive(!_Unlocked || _RechargeLeft > 0);
		}
	}
}
