using UnityEngine;

/// <summary>
/// Logic side of a cell background: the turntable, an objective that is cleared when a tile on
/// it is collected, and the musical aura, which doubles what a tile on it is worth (and keeps
/// fleas and infection away, see Tile.setCurrentBG and GameConnect). Pooled by TilePool; its
/// view is a GridCellBGGraphic taken from the gameplay pool while the cell has a type.
/// </summary>
public class GridCellBG
{
	const int AURA_MULTIPLIER = 2;

	int _Type;
	int _X;
	int _Y;
	Transform _Parent;
	GridCellBGGraphic _Graphic;

	public int type
	{
		get { return _Type; }
	}

	public int collectMultiplier
	{
		get { return (_Type & TileBase.BG_BITS_MUSICAL_AURA) != 0 ? AURA_MULTIPLIER : 1; }
	}

	/// <summary>
	/// A temporary background (the aura a booster lays for one turn) is taken off again with
	/// removeType, so it is set up like a level's own.
	/// </summary>
	public void set(int type, int x, int y, bool temporary)
	{
		_Type = type;
		_X = x;
		_Y = y;
		updateGraphic();
	}

	public void reset()
	{
		_Type = 0;
		updateGraphic();
	}

	public void setParent(Transform parent)
	{
		_Parent = parent;
		if(_Graphic != null)
		{
			_Graphic.transform.parent = parent;
			placeGraphic();
		}
	}

	/// <summary>
	/// The cell's centre in the grid's space, the same place a tile on it is drawn.
	/// </summary>
	public Vector3 getLocalPos()
	{
		return Tile.getGraphicsPos3Static(_X, _Y);
	}

	public void removeType(int bits)
	{
		_Type &= ~bits;
		updateGraphic();
	}

	/// <summary>
	/// A tile on this cell was collected: the objective part of the background (the turntable) is
	/// cleared and its bits returned; the aura stays for its turn and returns nothing.
	/// </summary>
	public int collectedOver()
	{
		int over = _Type & ~TileBase.BG_BITS_MUSICAL_AURA;
		if(over != 0)
		{
			removeType(over);
		}
		return over;
	}

	void updateGraphic()
	{
		if(_Type == 0)
		{
			if(_Graphic != null)
			{
				if(GamePlayPool.FlagFreeItem(GamePlayPool.PrefabKey.TILE_BG, _Graphic.gameObject) && GameScope.Instance != null)
				{
					_Graphic.transform.parent = GameScope.Instance.PoolHolder.transform;
				}
			}
			_Graphic = null;
			return;
		}

		if(_Graphic == null)
		{
			_Graphic = GameModeAssets.get().BGPrefab;
			_Graphic.transform.parent = _Parent;
		}
		placeGraphic();
		_Graphic.setType(_Type);
	}

	void placeGraphic()
	{
		_Graphic.transform.localPosition = getLocalPos();
		_Graphic.transform.localScale = Vector3.one;
	}
}
