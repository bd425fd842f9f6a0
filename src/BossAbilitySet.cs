/*
 * Builds a boss's abilities from a config entry and runs them on the grid. The set turns the
 * entry's two groups of type, amount and colour flags into ability components. apply fetches the
 * grid's normal tiles once and hands that same list to each component in order. Each component
 * moves the tiles it can target out of that shared list, runs its effect on them, and puts back
 * only the tiles its effect left untouched, so a later component cannot act on a tile an earlier
 * one already hit. Colour filters compare tile colour bits against the boss colour and the
 * non-special colours from the tile colour config.
 */
using System.Collections.Generic;

using com.valnoza.config.generated;
using UnityEngine;
/// Helper class to encapsulate boss abilities. Each one has two parts: 1 ability type, 2 modifiers for choosing valid targets (if applicable)


public class BossAbilitySet
{
	protected const string NO_COMPONENT = "NONE";

	protected BossAbilitiesEntry _Entry;
	protected int _BossColour;
	/// <summary>
	/// apply runs the components in this list's order, first group before second.
	/// </summary>
	protected List<AbilityComponent> _Components;
	protected GridRectangular _Grid;

	public BossAbilitySet(BossAbilitiesEntry e, GridRectangular grid, int bossColour)
	{
		_Entry = e;
		_BossColour = bossColour;
		_Grid = grid;
		_Components = new List<AbilityComponent>();
		AbilityComponent ac = getComponent(grid, e.Type1, e.Amount1, e.ExcludeOwnClour1, e.SpecificColour1, bossColour);
		_Components.Add(ac);
		// A second type that matches no case yields null and is left out, so a single-ability
		// entry gives a one-component set.
		ac = getComponent(grid, e.Type2, e.Amount2, e.ExcludeOwnClour2, e.SpecificColour2, bossColour);
		if (ac != null)
		{
			_Components.Add(ac);
		}
	}

	/// <summary>
	/// Recognises only "healSelf", "removePiece" and "switchColour". Any other string returns
	/// false, including "switchToGrumpy" and "giveFleas", even when such a component is in the set.
	/// </summary>
	public bool HasAbility(string abilityType)
	{
		for (int i = 0, l = _Components.Count; i < l; i++)
		{
			AbilityComponent component = _Components[i];
			if (abilityType.Equals("healSelf"))
			{
				if (component is HealSelfAbility)
				{
					return true;
				}
			}
			else if (abilityType.Equals("removePiece"))
			{
				if (component is RemovePieceAbility)
				{
					return true;
				}
			}
			else if (abilityType.Equals("switchColour"))
			{
				if (component is SwitchColorAbility)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void apply()
	{
		// This list is fetched once and shared by every component, which is what stops two
		// components from picking the same tile.
		List<Tile> tiles = _Grid.getAllNormalTiles(true);
		for (int i = 0, l = _Components.Count; i < l; i++)
		{
			AbilityComponent component = _Components[i];
			component.apply(tiles);
		}
	}

	/// <summary>
	/// Maps a config type string to its component and returns null for an unknown type. The int
	/// flags count as set only when exactly 1, so 2 or -1 mean off.
	/// </summary>
	public static AbilityComponent getComponent(GridRectangular grid, string type, int amount, int excludeOwn, int specific, int bossColour)
	{
		switch (type)
		{
			case "removePiece" :
				return new RemovePieceAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
			case "switchColour":
				return new SwitchColorAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
			case "switchToGrumpy":
				return new GrumpyAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
			case "healSelf":
				return new HealSelfAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
			case "giveFleas":
				return new FleaAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
		}
		return null;
	}
}

/// <summary>
/// Base for one boss ability: the constructor fixes the amount and colour filters, and apply
/// selects target tiles, runs the subclass effect and returns leftovers to the pool.
/// </summary>
public abstract class AbilityComponent
{
	protected int _Amount;
	protected bool _SpecificColour;
	protected bool _ExcludeOwnColor;
	/// <summary>
	/// Filled by a virtual call from the base constructor, so a subclass override of
	/// parseUsableColors runs before that subclass's own constructor body.
	/// </summary>
	protected List<int> _ConfigUsableColors;
	protected int _BossColour;
	protected GridRectangular _Grid;
	protected float _Delay = 1.0f;

	public AbilityComponent(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour)
	{
		_Grid = grid;
		_Amount = amount;
		_SpecificColour = specific;
		_BossColour = bossColour;
		_ExcludeOwnColor = excludeOwn;
		parseUsableColors(excludeOwn, bossColour);
	}

	/// <summary>
	/// Selected tiles leave remainingGridTiles, and doEffect removes from the selection each tile
	/// it acts on, so whatever is still selected afterwards goes back to the pool. Example: 6 tiles
	/// selected, RemovePieceAbility with amount 2 takes 2 and returns 4 for the next component. A
	/// null selection, as HealSelfAbility gives, leaves the pool unchanged.
	/// </summary>
	public void apply(List<Tile> remainingGridTiles)
	{
		List<Tile> applicablTiles = chooseApplicableTilesFrom(remainingGridTiles);
		doEffect(applicablTiles);
		if (applicablTiles != null)
		{
			for (int i = 0, l = applicablTiles.Count; i < l; i++)
			{
				Tile tile = applicablTiles[i];
				remainingGridTiles.Add(tile);
			}
			applicablTiles.Clear();
		}
	}

	protected abstract void doEffect(List<Tile> selection);

	/// <summary>
	/// Moves tiles out of the given list in place and returns them in a new list.
	/// </summary>
	protected virtual List<Tile> chooseApplicableTilesFrom(List<Tile> tiles)
	{
		List<Tile> tilesToPrune = new List<Tile>();

		// Specific mode picks one random usable colour present on the grid and takes every pool
		// tile whose colour bits equal it exactly. If no usable colour is on the grid, the result
		// is empty.
		if (_SpecificColour)
		{
			// Colours are checked against a fresh grid query, not the pool, so after an earlier
			// component the chosen colour may have no tiles left in the pool, giving an empty
			// selection.
			List<int> bits = getUsableColorsOnGrid();
			if (bits.Count > 0)
			{
				int index = Random.Range(0, bits.Count);
				int bit = bits[index];
				int i = 0;
				while (i < tiles.Count)
				{
					Tile tile = tiles[i];
					if (tile.getColorBits() == bit)
					{
						tilesToPrune.Add(tile);
						tiles.RemoveAt(i);
						// The index stays put after RemoveAt because the next tile has shifted
						// into position i.
						continue;
					}
					++i;
				}
			}
		}
		else
		{
			for (int i=0; i < tiles.Count;)
			{
				Tile tile = tiles[i];
				// Without excludeOwn every tile is taken; with it, only tiles sharing no bit with
				// the boss colour. Example: boss 0b0100 and tile 0b0110 AND to 0b0100, so that
				// tile stays in the pool.
				if (!_ExcludeOwnColor || (tile.getColorBits() & _BossColour) == 0)
				{
					tilesToPrune.Add(tile);
					tiles.RemoveAt(i);
					continue;
				}
				else
				{
					++i;
				}
			}
		}

		return tilesToPrune;
	}

	/// <summary>
	/// Returns each usable config colour that at least one normal tile matches exactly. The result
	/// is in config order with each colour at most once, since the inner loop breaks on the first
	/// match.
	/// </summary>
	protected List<int> getUsableColorsOnGrid()
	{
		List<int> result = new List<int>();
		List<Tile> tiles = _Grid.getAllNormalTiles(true);
		for (int i = 0; i < _ConfigUsableColors.Count; i++)
		{
			int bits = _ConfigUsableColors[i];
			for (int j = 0; j < tiles.Count; j++)
			{
				if (bits == tiles[j].getColorBits())
				{
					result.Add(bits);
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps config colours with Special 0. When excludeOwn is set, it keeps only those with no bit
	/// in common with the boss colour.
	/// </summary>
	protected virtual void parseUsableColors(bool excludeOwn, int bossColour)
	{
		_ConfigUsableColors = new List<int>();
		List<TileColorsEntry> configUsableColors = Config.Instance.TileColorsManager.All;
		for (int i = 0; i < configUsableColors.Count; i++)
		{
			TileColorsEntry configColor = configUsableColors[i];
			if (configColor.Special == 0)
			{
				if (!excludeOwn || ((configColor.Bits & bossColour) == 0))
				{					
					_ConfigUsableColors.Add(configColor.Bits);
				}
			}
		}
	}
}

/// <summary>
/// Restores boss health without targeting tiles: its selection is null so the pool is untouched,
/// and the usable-colour list is never built.
/// </summary>
public class HealSelfAbility : AbilityComponent
{
	public HealSelfAbility(GridRectangular grid,int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
	{

	}
	protected override void doEffect(List<Tile> selection)
	{
		// Heals by the missing health capped at _Amount. Example: max 100, health 70 and amount 20
		// adds 20; at health 95 it adds 5, so health does not pass max.
		int diff = GameManager.instance.game.bossTile.getMaxHealth() - GameManager.instance.game.bossTile.getHealth();
		if (diff > _Amount)
		{ 
			diff = _Amount; 
		}
		GameManager.instance.game.bossTile.addHealth(diff);

		GameManager.instance.game.bossTile.currentAnim.changeState("Heal");
	}

	protected override List<Tile> chooseApplicableTilesFrom(List<Tile> tiles)
	{
		return null;
	}

	/// <summary>
	/// The empty override leaves _ConfigUsableColors null; nothing in this class reads it.
	/// </summary>
	protected override void parseUsableColors(bool excludeOwn, int bossColour)
	{
	}
}

public class RemovePieceAbility : AbilityComponent
{
	public RemovePieceAbility(GridRectangular grid,int amount,bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific,bossColour)
	{

	}

	/// <summary>
	/// Plays the attack animation and sound even with an empty selection, then collects up to
	/// _Amount randomly chosen tiles. Each collected tile is removed from the selection so apply
	/// does not return it to the pool.
	/// </summary>
	protected override void doEffect(List<Tile> selection)
	{
		int amountRemoved = 0;

		GameManager.instance.game.bossTile.currentAnim.changeState("BossAttack");
		AudioManager.sendBossTrigger("attack");

		while (selection.Count > 0 && amountRemoved < _Amount)
		{
			int tileIndex = Random.Range(0, selection.Count);
			selection[tileIndex].currentAnim.changeState("Electroshock");
			selection[tileIndex].Collect(TileBase.CollectType.BOSS_ABILITY, null, 2f, false);
			selection.RemoveAt(tileIndex);
			amountRemoved++;
		}
	}
}

public class SwitchColorAbility : AbilityComponent
{
	public SwitchColorAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
	{

	}

	/// <summary>
	/// Acts only on a non-empty selection and changes at most 10 tiles, a fixed limit that does not
	/// depend on _Amount. Each pick gets a random usable colour other than its current one, stored
	/// in convertColor.
	/// </summary>
	protected override void doEffect(List<Tile> selection)
	{
		if (selection.Count > 0)
		{
			GameManager.instance.game.bossTile.currentAnim.changeState("BossAttack");
			AudioManager.sendBossTrigger("attack");

			int switchedColours = 0;
			while (selection.Count > 0 && switchedColours < 10)
			{
				int tileIndex = Random.Range(0, selection.Count);

				int original = selection[tileIndex].getColorBits();
				// Sized for every usable colour except the tile's own. Example: usable {A, B, C}
				// and a tile of B gives the choices {A, C}.
				int[] differentColoursToChooseFrom = new int[_ConfigUsableColors.Count - 1];

				int k = 0, l = 0;
				for (k = 0; k < _ConfigUsableColors.Count; k++)
				{
					if (_ConfigUsableColors[k] != original)
					{
						differentColoursToChooseFrom[l++] = _ConfigUsableColors[k];
					}
				}

				// With only one usable colour the array is empty, so the tile keeps its colour but
				// still counts toward the 10.
				if (differentColoursToChooseFrom.Length > 0)
				{
					int index = Random.Range(0, differentColoursToChooseFrom.Length);
					int newColour = differentColoursToChooseFrom[index];
					selection[tileIndex].convertColor = newColour;
					selection[tileIndex].currentAnim.changeState("Electroshock");
					selection[tileIndex].setAnimState(Tile.AnimState.ANIM_QUEEN_CHANGE_TYPE, 2f);
				}

				selection.RemoveAt(tileIndex);
				switchedColours++;
			}
		}
	}
}

public class GrumpyAbility : AbilityComponent
{
	public GrumpyAbility(GridRectangular grid,int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific,bossColour)
	{

	}

	/// <summary>
	/// Sets convertToBuzzy on up to _Amount randomly chosen tiles and starts their change-type
	/// animation; acted-on tiles leave the selection and are not returned to the pool.
	/// </summary>
	protected override void doEffect(List<Tile> selection)
	{
		GameManager.instance.game.bossTile.currentAnim.changeState("BossAttack");
		AudioManager.sendBossTrigger("attack");

		int amountConverted = 0;
		while (selection.Count > 0 && amountConverted < _Amount)
		{
			int tileIndex = Random.Range(0, selection.Count);
			selection[tileIndex].convertToBuzzy = true; 
			selection[tileIndex].currentAnim.changeState("Electroshock");
			selection[tileIndex].setAnimState(Tile.AnimState.ANIM_QUEEN_CHANGE_TYPE, 2f);
			selection.RemoveAt(tileIndex);
			amountConverted++;
		}
	}
}

public class FleaAbility : AbilityComponent
{
	public FleaAbility(GridRectangular grid,int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific,bossColour)
	{

	}
	
	/// <summary>
	/// Same pattern as GrumpyAbility but sets convertToBounded on up to _Amount random tiles.
	/// </summary>
	protected override void doEffect(List<Tile> selection)
	{
		GameManager.instance.game.bossTile.currentAnim.changeState("BossAttack");
		AudioManager.sendBossTrigger("attack");

		int amountConverted = 0;
		while (selection.Count > 0 && amountConverted < _Amount)
		{
			int tileIndex = Random.Range(0, selection.Count);
			selection[tileIndex].convertToBounded = true;
			selection [tileIndex].currentAnim.changeState("Electroshock");
			selection[tileIndex].setAnimState(Tile.AnimState.ANIM_QUEEN_CHANGE_TYPE, 2f);
			selection.RemoveAt(tileIndex);
			amountConverted++;
		}
	}
}
