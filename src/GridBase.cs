/*
 * Gives concrete grids shared tile storage. The constructor makes three empty parent objects under
 * the UI camera, for tiles, backgrounds and border lines. Subclasses supply index mapping, lookups
 * and connectivity. The place and remove methods write tile references into the flat _Tiles array
 * through getIndex, and reset tears the three parents down again.
 */
using UnityEngine;
using System.Collections.Generic;

//Base Grid abstract class
public abstract class GridBase
{
	
	public Transform _GridParent;		//Instantiated tiles parent
	public Transform _BGParent;			//Background parent
	public Transform _LinesParent;		//Border lines parent
	
	protected int _GridHeight;			//Number of cells verticaly
	protected int _GridWidth;			//Number of cells horizontaly
	protected int _GridScreenHeight;
	protected int _GridScreenWidth;
	
	/// <summary>
	/// Flat array addressed only through getIndex; a subclass must create it before any place
	/// method runs, since nothing here assigns it.
	/// </summary>
	protected TileBase[] _Tiles;		//Holds references to all the grid cell objects
	
	protected GridCellBG[] _CellBGs;
	
	public GridBase ()
	{
		GameObject go = new GameObject ();
		go.transform.parent = GlobalScope.UICamera.transform;
		go.name = "Grid";
		_GridParent = go.transform;
		
		GameObject go2 = new GameObject ();
		go2.transform.parent = GlobalScope.UICamera.transform;
		go2.name = "GridBG";
		_BGParent = go2.transform;
		
		GameObject go3 = new GameObject ();
		go3.transform.parent = GlobalScope.UICamera.transform;
		go3.name = "Lines";
		_LinesParent = go3.transform;
	}
	
	public abstract int getIndex (int x, int y);
    public abstract TileBase getTile (int x, int y);
	public abstract TileBase getTile (GridPos pos);
	public abstract GridCellBG getCellBG (int x, int y);
	
	public abstract TileBase[] getConnected (Tile go);
	public abstract List< Tile> getConnectedTight(Tile go);
	
	
	/// <summary>
	/// Null is stored as is, clearing the cell; a non-null tile is also given its new coordinates
	/// and, if it is a Tile, flagged dirty.
	/// </summary>
	public void placeTile (int x, int y, TileBase item)
	{
		int index = getIndex (x, y);
		this._Tiles [index] = item;
		if (item != null) {
			item.setNewPos (x, y);
			if (item is Tile) {
				((Tile)item)._TileDirty = true;
			}
		}
		
	}
	public void placeEmptyTile (TileBase item)
	{
		placeTile (item.getX (), item.getY (), item);
	}

	public void placeTile (Tile item)
	{
		placeTile (item.getX (), item.getY (), item);
	}
	/// <summary>
	/// Writes the same object into every cell of its W by H footprint without calling setNewPos.
	/// The post-decrement loops run W-1 down to 0, so W=2, H=2 at (3,5) fills (4,6), (4,5), (3,6)
	/// and (3,5).
	/// </summary>
	public void placeTile (MultiTile item)
	{
		int X = item.getX ();
		int Y = item.getY ();
		int W = item.getW ();
		while(W-->0) {
			int H = item.getH ();
			while(H-->0) {
				int index = getIndex (X + W, Y + H);
				_Tiles [index] = item;
				
			}
		}
	}
	public void removeMultiTile (MultiTile item)
	{
		int X = item.getX ();
		int Y = item.getY ();
		int W = item.getW ();
		while(W-->0) {
			int H = item.getH ();
			while(H-->0) {
				// Each footprint cell gets its own pooled empty tile, placed at the coordinates
				// that init just gave it.
				TileBase emptyTile = TilePool.Instance.getEmpty ();
				emptyTile.init (X + W, Y + H, TileBase.COLOR_BITS_PURPLE, TileBase.SPECIAL_BITS_OUT_OF_BOUNDS, new int[] {0, 0, 0, 1});
				placeEmptyTile (emptyTile);

			}
		}
	}
	
	public TileBase[] getTiles ()
	{
		return _Tiles;
	}

	public GridCellBG[] getCells ()
	{
		return _CellBGs;
	}
	
	public int getGridW(){
		return _GridWidth;
	}

	public int getGridH(){
		return _GridHeight;
	}
	
	public int getGridPixelWidth(){
		return _GridScreenWidth;
	}

	public int getGridPixelHeight(){
		return _GridScreenHeight;
	}
	
	public void reset(){
		TilePool.Instance.setParent (null);
		if(_GridParent != null)
			GameObject.Destroy(_GridParent.gameObject);
		if(_BGParent != null)
			GameObject.Destroy(_BGParent.gameObject);
		if(_LinesParent != null)
			GameObject.Destroy(_LinesParent.gameObject);
	}
}
