using UnityEngine;

/// <summary>
/// Draws the board under the tiles: one backing sprite, in GameModeAssets' grid colour, under
/// every cell that belongs to the board. Cells with no tile and out-of-bounds cells get none,
/// and neither do the cells a boss covers until normalizeBGTiles hands them back to the board.
/// </summary>
public class GridDraw
{
	const string CELL_SPRITE = "gridCell";

	GridRectangular _Grid;
	Transform _BGParent;
	UISprite[] _Cells;

	/// <summary>
	/// Built after the grid is filled, so every cell's tile is known here.
	/// </summary>
	public GridDraw(GridRectangular grid, Transform bgParent)
	{
		_Grid = grid;
		_BGParent = bgParent;

		int w = grid.getGridW();
		int h = grid.getGridH();
		_Cells = new UISprite[w * h];
		for(int y = 0; y < h; y++)
		{
			for(int x = 0; x < w; x++)
			{
				TileBase t = grid.getTile(x, y);
				if(t != null && !(t is MultiTile) && !t.specialMatches(TileBase.SPECIAL_BITS_OUT_OF_BOUNDS))
				{
					drawCell(x, y);
				}
			}
		}
	}

	/// <summary>
	/// A defeated boss or super grumpy leaves its cells: they are drawn as plain board cells.
	/// </summary>
	public void normalizeBGTiles(MultiTile tile)
	{
		int x0 = tile.getX();
		int y0 = tile.getY();
		for(int y = y0; y < y0 + tile.getH(); y++)
		{
			for(int x = x0; x < x0 + tile.getW(); x++)
			{
				if(x < _Grid.getGridW() && y < _Grid.getGridH())
				{
					drawCell(x, y);
				}
			}
		}
	}

	void drawCell(int x, int y)
	{
		int i = y * _Grid.getGridW() + x;
		if(_Cells[i] != null)
		{
			return;
		}

		GameObject go = new GameObject("Cell" + x + "_" + y);
		go.transform.parent = _BGParent;
		go.transform.localPosition = Tile.getGraphicsPos3Static(x, y);
		go.transform.localScale = Vector3.one;

		UISprite sprite = go.AddComponent<UISprite>();
		sprite.spriteName = CELL_SPRITE;
		sprite.width = TileBase.TILE_GRAPHIC_WIDTH;
		sprite.height = TileBase.TILE_GRAPHIC_HEIGHT;
		if(GameModeAssets.get() != null)
		{
			sprite.color = GameModeAssets.get()._GridBg;
		}
		_Cells[i] = sprite;
	}
}
