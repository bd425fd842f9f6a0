/*
 * Plain description of one cell: color and special bits, four health slots, a background id, and a
 * no-tile flag.
 */
using UnityEngine;

public class TileTypeDesc {
	public int _ColorBits;
	public int _Special;
	public int[] _Healths;
	public int _CellBG;
    public bool _NoTile;

    public TileTypeDesc() {
        _NoTile = false;
        _ColorBits = 0;
        _Special = 0;
        _Healths = new int[4];
    }

    /// <summary>
    /// True when any no-graphics special bit is set.
    /// </summary>
    public bool willBeEmpty() {
        return (_Special & TileBase.SPECIAL_MASK_NO_GRAPHICS) != 0;
    }

    public bool hasBG() {
        return _CellBG != 0;
    }
}
