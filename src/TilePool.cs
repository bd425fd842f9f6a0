using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects a level's grid is made of: tiles (each with its graphics from the gameplay
/// pool), empty tiles and cell backgrounds. setLevel says what the next level needs, grow makes
/// the tiles a few per frame until there are enough (GameManager calls it each frame until it
/// returns true), and the grid gives everything back between levels. clean forgets it all when
/// the game scene is left, since the scene takes the graphics with it.
/// </summary>
public class TilePool
{
	/// <summary>
	/// Tiles made per grow call: each one instantiates its graphics, so they are spread over frames.
	/// </summary>
	const int TILES_PER_GROW = 10;
	/// <summary>
	/// Room for the cells a booster's musical aura lays (a 3x3 square).
	/// </summary>
	const int SPARE_BGS = 9;

	static TilePool _Instance;

	List<Tile> _AllTiles = new List<Tile>();
	List<Tile> _FreeTiles = new List<Tile>();
	List<TileBase> _FreeEmpties = new List<TileBase>();
	List<GridCellBG> _FreeBGs = new List<GridCellBG>();
	Transform _Parent;

	int _NeededTiles;
	int _NeededEmpties;
	int _NeededBGs;

	public static TilePool Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = new TilePool();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// A full board of tiles plus a row for the refills, an empty tile per column and a
	/// background per cell.
	/// </summary>
	public void setLevel(Level level)
	{
		int cells = level.width * level.height;
		_NeededTiles = cells + level.width;
		_NeededEmpties = level.width;
		_NeededBGs = cells + SPARE_BGS;
	}

	public bool isReadyForLevel()
	{
		return _FreeTiles.Count >= _NeededTiles && _FreeEmpties.Count >= _NeededEmpties && _FreeBGs.Count >= _NeededBGs;
	}

	/// <summary>
	/// Makes up to TILES_PER_GROW tiles, and the cheap empties and backgrounds at once. Returns
	/// whether the pool now holds what the level needs.
	/// </summary>
	public bool grow()
	{
		for(int i = 0; i < TILES_PER_GROW && _FreeTiles.Count < _NeededTiles; i++)
		{
			Tile t = createTile();
			t.setActive(false);
			_FreeTiles.Add(t);
		}
		while(_FreeEmpties.Count < _NeededEmpties)
		{
			_FreeEmpties.Add(new TileBase());
		}
		while(_FreeBGs.Count < _NeededBGs)
		{
			_FreeBGs.Add(new GridCellBG());
		}
		return isReadyForLevel();
	}

	/// <summary>
	/// The tile comes shown and under the pool's parent; the caller places and inits it.
	/// </summary>
	public Tile get()
	{
		Tile t;
		if(_FreeTiles.Count > 0)
		{
			t = _FreeTiles[_FreeTiles.Count - 1];
			_FreeTiles.RemoveAt(_FreeTiles.Count - 1);
		}
		else
		{
			t = createTile();
		}
		t.setParent(_Parent);
		t.setActive(true);
		return t;
	}

	public TileBase getEmpty()
	{
		if(_FreeEmpties.Count > 0)
		{
			TileBase t = _FreeEmpties[_FreeEmpties.Count - 1];
			_FreeEmpties.RemoveAt(_FreeEmpties.Count - 1);
			return t;
		}
		return new TileBase();
	}

	/// <summary>
	/// The background keeps what it held until the caller resets or sets it.
	/// </summary>
	public GridCellBG getBG()
	{
		GridCellBG bg;
		if(_FreeBGs.Count > 0)
		{
			bg = _FreeBGs[_FreeBGs.Count - 1];
			_FreeBGs.RemoveAt(_FreeBGs.Count - 1);
		}
		else
		{
			bg = new GridCellBG();
		}
		bg.setParent(_Parent);
		return bg;
	}

	/// <summary>
	/// Moves every tile the pool made, in use or not, under the parent; null detaches them so they
	/// outlive the grid's objects.
	/// </summary>
	public void setParent(Transform parent)
	{
		_Parent = parent;
		foreach(Tile t in _AllTiles)
		{
			t.setParent(parent);
		}
	}

	/// <summary>
	/// Takes back a grid cell's object if it is one the pool keeps: a plain tile or an empty tile.
	/// Bosses and totems are made for their level and are left alone. With revive the tile is
	/// cleared now; otherwise its next init clears it.
	/// </summary>
	public void tryAddTile(TileBase t, bool revive)
	{
		if(t == null)
		{
			return;
		}
		if(t.GetType() == typeof(Tile))
		{
			addTile((Tile)t, revive);
		}
		else if(t.GetType() == typeof(TileBase) && !_FreeEmpties.Contains(t))
		{
			_FreeEmpties.Add(t);
		}
	}

	public void addTile(Tile t, bool revive)
	{
		if(_FreeTiles.Contains(t))
		{
			return;
		}
		if(revive)
		{
			t.revive();
		}
		t.setActive(false);
		if(!_AllTiles.Contains(t))
		{
			_AllTiles.Add(t);
		}
		_FreeTiles.Add(t);
	}

	/// <summary>
	/// With reset the background drops its type and graphics now; otherwise the next user resets
	/// or sets it.
	/// </summary>
	public void tryAddBG(GridCellBG bg, bool reset)
	{
		if(bg == null || _FreeBGs.Contains(bg))
		{
			return;
		}
		if(reset)
		{
			bg.reset();
		}
		_FreeBGs.Add(bg);
	}

	public void clean()
	{
		_AllTiles.Clear();
		_FreeTiles.Clear();
		_FreeEmpties.Clear();
		_FreeBGs.Clear();
		_Parent = null;
		_NeededTiles = _NeededEmpties = _NeededBGs = 0;
	}

	Tile createTile()
	{
		Tile t = new Tile(TileBase.COLOR_BITS_NONE);
		t.setParent(_Parent);
		_AllTiles.Add(t);
		return t;
	}
}
