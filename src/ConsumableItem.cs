/*
 * Shared base for in-game consumables: it holds the config entry and its price, builds the
 * concrete item from the entry id, and keeps the game, grid and chosen target that subclasses act
 * on. setGame must run before setTarget, the base canBeSource or apply, since they read _Grid or
 * _Game, which stay null until then. setTarget stores the tile and position and then calls the
 * subclass highlight. The base apply only records a use for achievements and returns false, so
 * subclasses decide success.
 */
using UnityEngine;

public abstract class ConsumableItem : InventoryItem
{
	protected const float 			   BLINK_TIME = 1.0f;
	protected float 				   _Timer;
	protected com.valnoza.config.generated.ConsumablesEntry _Conf;
	protected Tile				   _SelectedTile;
	protected GridPos				   _Position;
	protected GameConnect	           _Game;
	protected GridRectangular _Grid;
	protected int 		  _Price;
	public readonly int[] BUNDLE_SIZES = new int[]{3,6,12};
	protected const int MILLI_S_IN_MINUTE = 60000;
	
	public ConsumableItem(com.valnoza.config.generated.ConsumablesEntry e)
	{
		_Conf = e;
		_Price = e.PriceHC;
	}
		
	//Factory-method to generate starting items.
	public static ConsumableItem getNewItem( com.valnoza.config.generated.ConsumablesEntry e )
	{
		switch(e.Id)
		{
		case "mic": return new Maraca(e);
		case "discoball": return new Harp(e);
		case "applause": return new Drums(e);
		case "notes": return new MusicalAuraQuaver(e);
		case "soundbox": return new TrumpetCleanser(e);
		case "spots": return new TotemRattle(e);
		case "bubbleToHappee": return new BubbleToHappee(e);
		}
		return null;
	}
	
	public com.valnoza.config.generated.ConsumablesEntry getEntry()
	{
		return _Conf;
	}
	
	public int Price{
		get{ return _Price; }
	}
	
	public bool needsConfirm{
		// Confirmation is required only when the config Confirm value is exactly 1.
		get{ return _Conf.Confirm == 1; }
	}

	public void setGame(GameConnect game)
	{
		_Game = game;
		_Grid = game.getGrid();
	}
	
		public override string getItemID()
	{
		return _Conf.Id;
	}
	
	public string getIcon()
	{
		return _Conf.IconGameBG;
	}
	
	public void setTarget(GridPos pos)
	{
		TileBase tile = _Grid.getTile(pos);
		// _SelectedTile becomes null when the cell holds no tile or a TileBase that is not a Tile,
		// while _Position is stored either way.
		_SelectedTile = tile as Tile;
		_Position = pos;
		highlight();
	}
	
	public abstract void highlight();
	
	public virtual bool canBeUsed( GameConnect game ) { return true; }
	
	public virtual bool needsPointer(){ return true; }
	
	public virtual bool canBeSource(GridPos pos)
	{
		TileBase target = _Grid.getTile(pos);
		// A cell qualifies only if it holds a tile and that tile does not match the combined
		// multitile and no-consumable-target mask.
		return target != null && !target.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
	}
	
	public virtual bool apply()
	{
		Achievements.instance.accumulateBy("USE_CONSUMABLE", _Conf.Id, 1);

		return false;
	}
	
	public string getHintText()
	{
		// The config Power value is passed as the single substitution argument for the description
		// text.
		return TextManager.Instance.getText(_Conf.Description, new string[] {_Conf.Power.ToString()});
	}

	public abstract void update();
	
	public abstract void playEffect();
	
	public virtual bool hasDuration()
	{
		return false;
	}
	
	/// <summary>
	/// Items without a duration report that they are done at the first new turn.
	/// </summary>
	public virtual bool newTurn()
	{
		return true;
	}
}
