/*
 * Builds and queries a rectangular board of tiles held in _Tiles, with a parallel _CellBGs array
 * for cell backgrounds; both are indexed y * _GridWidth + x. init fills both arrays from a Level's
 * tile descriptions, then creates the GridDraw and scales and centres four display transforms
 * together so lines, backgrounds and tiles stay aligned. The remaining methods only read the
 * arrays: direction getters where y + 1 is up, neighbour lists with bit-mask filters,
 * adjacent-damage marking through each tile's tookAdjDamage flag, and a search for three-tile
 * chains of matching tiles.
 */
using System;
using System.Collections.Generic;
using com.valnoza.config.generated;



public class GridRectangular : GridBase
{


    /// <summary>
    /// Space reserved for UI above and below the board; scaleGrid subtracts both from one screen
    /// dimension.
    /// </summary>
    private const int UI_HEIGHT_TOP = 700;   // pt 
    private const int UI_HEIGHT_BOT = 300;

    /// <summary>
    /// Created by init after the tiles exist, with this grid and the background parent.
    /// </summary>
    public GridDraw _GridDraw;
    /// <summary>
    /// Totem tiles found while populating; the totems property returns this same list, so changes
    /// made through it change the grid's list.
    /// </summary>
    private List<TotemTile> _Totems;

    public List<TotemTile> totems {  get { return _Totems; } }

    //
    // INIT SESSION
    //

    public void init(int w, int h, Level level)
    {
        // init sets the size and fills the arrays before scaling, because scaleGrid derives the
        // board's screen size from the populated _Tiles array.
        _GridHeight = h;
        _GridWidth = w;

        // Only logs; execution still continues into populateToStart, which reads level.tiles.
        if(level == null)
        {
            UnityEngine.Debug.LogError("Could not load level, GridRectangular");
        }


        // populate tile
        populateToStart(level);

        // Created after populating, so GridDraw receives a grid whose arrays are already filled.
        _GridDraw = new GridDraw(this, _BGParent.transform);
        scaleGrid();
        // Stored on the ConnectLine type itself, so it is shared by every ConnectLine user rather
        // than held per instance.
        ConnectLine.LinesParent = this._LinesParent;
    }




    public void scaleGrid()
    {
        // Screen size in units is tile count times tile graphic size; with no tiles the previous
        // values are kept.
        if (_Tiles != null && _Tiles.Length > 0)
        {
            _GridScreenHeight = TileBase.TILE_GRAPHIC_HEIGHT * _GridHeight;
            _GridScreenWidth = TileBase.TILE_GRAPHIC_WIDTH * _GridWidth;
        }

        // In landscape the scale is DEV_RESOLUTION_H divided by this value, so a larger value
        // shrinks the board.
        float gridShortSide = 1314f;
        float screenLongSide, screenShortSide;
        float yPosAdjust = 0;
        // Landscape scales the board to the design height; portrait keeps scale 1 and shifts the
        // board 200 units down.
        if (UnityEngine.Screen.width > UnityEngine.Screen.height)
        {
            screenShortSide = ScreenSizer.DEV_RESOLUTION_H;
            screenLongSide = ScreenSizer.DEV_RESOLUTION_W * ScreenSizer.widthScale - UI_HEIGHT_TOP - UI_HEIGHT_BOT;
            // Example: if DEV_RESOLUTION_H were 1314 the scale would be exactly 1, and at half of
            // that it would be 0.5.
            SetLocalScale(UnityEngine.Vector3.one * (screenShortSide / gridShortSide));
        }
        else
        {
            screenShortSide = ScreenSizer.DEV_RESOLUTION_H - UI_HEIGHT_TOP - UI_HEIGHT_BOT;
            screenLongSide = ScreenSizer.DEV_RESOLUTION_W * ScreenSizer.widthScale;

            SetLocalScale(UnityEngine.Vector3.one);
            yPosAdjust = -200;
        }


        //result set local position of _GridParent
        float gridX = -_GridScreenWidth * _GridParent.transform.localScale.x * .5f;
        // The offset is minus half the scaled board size, so the board's middle sits on the
        // parents' origin; e.g. a board 900 units wide at scale 0.5 starts at x = -225. Height
        // also uses the x scale, which equals y because SetLocalScale always sets a uniform
        // vector.
        float gridY = -_GridScreenHeight * _GridParent.transform.localScale.x * .5f;

        // The portrait shift is added after centering, so it moves the centred board and is not
        // scaled with it.
        SetLocalPosition(new UnityEngine.Vector2(gridX, gridY + yPosAdjust));

    }

    private void SetLocalScale(UnityEngine.Vector3 value)
    {
        // All four layers get the same scale so lines, backgrounds, tiles and the shared element
        // holder keep lining up; scaling one alone would misalign them.
        _LinesParent.transform.localScale = value;
        _BGParent.transform.localScale = value;
        _GridParent.transform.localScale = value;
        GameScope.Instance.GridElementsHolder.transform.localScale = value;

        // needs to be updated
        UIAnchor anchor = GameScope.Instance.BossAttackAnchor.GetComponent<UIAnchor>();
        // Set on every scale and position change, so the anchor is active again after the board
        // moves.
        anchor.enabled = true;
    }

    private void SetLocalPosition(UnityEngine.Vector2 value)
    {
        // Same four transforms as SetLocalScale, kept in step for the same reason.
        _LinesParent.transform.localPosition = value;
        _BGParent.transform.localPosition = value;
        _GridParent.transform.localPosition = value;
        GameScope.Instance.GridElementsHolder.transform.localPosition = value;

        // needs to be updated
        UIAnchor anchor = GameScope.Instance.BossAttackAnchor.GetComponent<UIAnchor>();
        anchor.enabled = true;
    }

    private void populateToStart(Level level)
    {
        // Tiles and backgrounds come from the pool, parented under the grid's tile parent.
        TilePool tilePool = TilePool.Instance;
        tilePool.setParent(_GridParent);

        _Totems = new List<TotemTile>();

        // Fresh arrays on every call, so an earlier level's tiles are no longer referenced by the
        // grid.
        _Tiles = new TileBase[_GridWidth * _GridHeight];
        _CellBGs = new GridCellBG[_GridWidth * _GridHeight];

        // Children of both holders are destroyed before any new boss graphics or smoke are
        // attached to them.
        NGUITools.DestroyChildren(GameScope.Instance.DreamcrackerHolder.transform);
        NGUITools.DestroyChildren(GameScope.Instance.GridMinorElementsHolder.transform);


        int x, y;

        // desc is read with the same row-major index as _Tiles, so it needs at least width *
        // height entries.
        TileTypeDesc[] desc = level.tiles;

        // Null tile data throws after the arrays were already replaced and holders cleared,
        // leaving the grid with no tiles.
        if (desc == null)
        {
            throw new UnityEngine.MissingReferenceException("Level With null tile data !!!!!!!!!!");
        }

        // Consulted only for boss and super grumpy cells, to check whether the level lists them as
        // objectives.
        Dictionary<int, int> objectives = level.objectives;

        for (int i = 0; i < _Tiles.Length; i++)
        {
            // The array is new, so a non-null slot can only have been filled by work done earlier
            // in this loop; such cells are skipped.
            if (_Tiles[i] == null)
            {
                // Example: width 7 and i = 16 give x = 2, y = 2.
                x = i % _GridWidth;
                y = i / _GridWidth;

                TileTypeDesc cell = desc[i];
                GridCellBG cellBG = null;
                // The background is set up before the _NoTile check, so a cell can show a
                // background while holding no tile.
                if(cell.hasBG())
                {
                    cellBG = tilePool.getBG();
                    cellBG.reset();
                    _CellBGs[i] = cellBG;
                    cellBG.set(cell._CellBG, x, y, false);
                }

                // Leaves _Tiles[i] null; getTile and the direction getters then return null for
                // this cell.
                if (cell._NoTile)
                {
                    continue;
                }



                // Branches are tried in order, so the empty check wins over any special bits; each
                // bit test needs every bit of the constant set, not just one.
                if (cell.willBeEmpty())
                {
                    TileBase empty = tilePool.getEmpty();
                    _Tiles[i] = empty;
                    // Empty tiles are initialised with colors, specials and healths like ordinary
                    // tiles, but placed with placeEmptyTile instead of placeTile.
                    empty.init( x, y, cell._ColorBits, cell._Special, cell._Healths);
                    placeEmptyTile(empty);
                    empty.setCurrentBG(cellBG);
                }
                else if ((cell._Special & TileBase.SPECIAL_BITS_BOSS) == TileBase.SPECIAL_BITS_BOSS)
                {
                    BossEntry bE = null;
                    // A boss cell in a level whose objectives lack the boss key throws, stopping
                    // the whole population.
                    if (objectives.ContainsKey(TileBase.SPECIAL_BITS_BOSS))
                    {
                        // if current level contains a boss, there multitile id is definded
                        bE = Config.Instance.BossManager.FindById(level.multiTileID);
                    }
                    else
                    {
                        throw new MissingFieldException(" there was a boss tile in the level " + level.levelId + " but no boss in the objectives ");
                    }

                    // BOSS TILE
                    BossTileGraphics bt = GameModeAssets.get().BossPrefab;

                    bt.name = "Boss";
                    bt.transform.parent = GameScope.Instance.DreamcrackerHolder.transform;
                    bt.transform.localPosition = UnityEngine.Vector3.zero;
                    bt.transform.localScale = UnityEngine.Vector3.one;

                    // Built with the boss config entry found by level.multiTileID.
                    BossTile boss = new BossTile(bE, bt);
                    boss.init( x, y);

                    this.placeTile(boss);

                    // move to top
                    bt.transform.localPosition = UnityEngine.Vector3.zero;
                    bt.transform.localScale = UnityEngine.Vector3.one;
                    boss.updateGraphics(true);
                    boss.AnimActive = false;

                    // create smoke
                    UnityEngine.GameObject smoke = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.DREAMCRACKER_SMOKE);
                    smoke.transform.parent = GameScope.Instance.DreamcrackerHolder.transform;
                    smoke.transform.localScale = UnityEngine.Vector3.one;

                    bt.Smoke = smoke;
                }
                else if ((cell._Special & TileBase.SPECIAL_BITS_SUPER_GRUMPY) == TileBase.SPECIAL_BITS_SUPER_GRUMPY)
                {
                    GrumpyBattleEntry gE = null;
                    // Unlike the boss branch, a missing objective does not throw here; gE stays
                    // null and is passed to SuperGrumpyTile as is.
                    if (objectives.ContainsKey(TileBase.SPECIAL_BITS_SUPER_GRUMPY))
                    {
                        // if current level contains a boss, there multitile id is definded
                        gE = Config.Instance.GrumpyBattleManager.FindById(level.multiTileID);
                    }

                    // SUPER GRUMPY TILE 
                    SuperGrumpyTileGraphics bt = GameModeAssets.get().MonotonyPrefab;

                    bt.name = "Boss";
                    bt.transform.parent = GameScope.Instance.DreamcrackerHolder.transform;
                    bt.transform.localPosition = UnityEngine.Vector3.zero;
                    bt.transform.localScale = UnityEngine.Vector3.one * 1f;

                    SuperGrumpyTile boss = new SuperGrumpyTile(gE, bt);
                    boss.init(x, y);

                    this.placeTile(boss);

                    // move to top
                    bt.transform.localPosition = UnityEngine.Vector3.zero;
                    bt.transform.localScale = UnityEngine.Vector3.one;
                    boss.updateGraphics(true);
                    boss.AnimActive = false;
                }
                else if ((cell._Special & TileBase.SPECIAL_BITS_TOTEM) == TileBase.SPECIAL_BITS_TOTEM)
                {
                    // Totems are parented to the grid's tile parent, not to DreamcrackerHolder,
                    // and are initialised without healths.
                    TotemTileGraphics tg = GameModeAssets.get().MetronomePrefab;
                    tg.name = "Totem";
                    tg.transform.parent = this._GridParent;

                    TotemTile totem = new TotemTile(tg);
                    totem.init(x, y, cell._ColorBits, cell._Special, null);

                    this.placeTile(totem);
                    totem.setCurrentBG(cellBG);
                    totem.updateGraphics(true);
                    totem.AnimActive = false;

                    // Recorded so the totems property and the pass after the loop can reach them.
                    _Totems.Add(totem);
                }
                else
                {
                    // Empty and ordinary tiles are written into _Tiles[i] here; the boss, super
                    // grumpy and totem branches rely on placeTile alone.
                    Tile tile = tilePool.get();
                    _Tiles[i] = tile;
                    tile.init( x, y, cell._ColorBits, cell._Special, cell._Healths);
                    this.placeTile(tile);
                    tile.setCurrentBG(cellBG);
                    tile.updateGraphics(false);
                    tile.AnimActive = false;

                }
            }

        }


        // Runs after the loop so every cell's tile and background exist when each totem is handed
        // the grid; it walks from the last totem to the first.
        for(int i = this._Totems.Count - 1;i>=0;i--)
        {
            TotemTile t = this._Totems[i];
            t.SetBGGraphics(this);
        }


    }

    /// <summary>
    /// Places a background of the given type at (x, y) and returns true when the slot is free:
    /// either no GridCellBG exists yet, and one is taken from the pool, or the existing one has
    /// type 0. A background with a nonzero type is never overwritten and the call returns false.
    /// Coordinates are not range-checked, so x equal to _GridWidth addresses the first cell of the
    /// next row.
    /// </summary>
    public bool setBGType(int type, int x, int y, bool temporary)
    {
        int i = x + y * _GridWidth;
        GridCellBG bg = null;
        if (_CellBGs[i] == null)
        {
            bg = TilePool.Instance.getBG();
            this._CellBGs[i] = bg;
            bg.setParent(this._GridParent);
            bg.set(type, x, y, temporary); 
            return true;
        }
        else
        {
            bg = _CellBGs[i];
            if (bg.type == 0)
            {
                bg.setParent(this._GridParent);
                bg.set(type, x, y, temporary);
                return true;
            }
        }


        return false;
    }

    //
    // LINE DYNAMIC FUNCTION
    //

    public List<Tile> getAdjacentDamaged(int x, int y, bool damageChorusTiles)
    {
        // Checks up, down, left, right in that order; returns null, not an empty list, when no
        // neighbour qualifies. Each returned tile gets tookAdjDamage set, so a second call skips
        // it until that flag is cleared.
        List<Tile> ret = null;
        Tile r;
        int numAdj = 0;
        r = tryGetAdjacent(getUp(x,y), damageChorusTiles);
        if (r != null)
        {
            ret = new List<Tile>();
            ret.Add(r);
            numAdj++;
        }

        r = tryGetAdjacent(getDown(x,y), damageChorusTiles);
        if (r != null)
        {
            if (ret == null)
            {
                ret = new List<Tile>();
            }
            ret.Add(r);
            numAdj++;
        }

        r = tryGetAdjacent(getLeft(x,y), damageChorusTiles);
        if (r != null)
        {
            if (ret == null)
            {
                ret = new List<Tile>();
            }
            ret.Add(r);
            numAdj++;
        }

        r = tryGetAdjacent(getRight(x,y), damageChorusTiles);
        if (r != null)
        {
            if (ret == null)
            {
                ret = new List<Tile>();
            }
            ret.Add(r);
            numAdj++;
        }

        return ret;
    }
    public void markAdjacentDamaged(int x, int y, bool damageChorusTiles)
    {
        // Same tests and flag-setting as getAdjacentDamaged, without building a list.
        tryMarkAdjacent(getUp(x,y), damageChorusTiles);
        tryMarkAdjacent(getDown(x,y), damageChorusTiles);
        tryMarkAdjacent(getLeft(x,y), damageChorusTiles);
        tryMarkAdjacent(getRight(x,y), damageChorusTiles);
    }

    private Tile tryGetAdjacent(TileBase t, bool damageChorusTiles)
    {
        // Accepts only a Tile with InChain false and no earlier flag, with zero chorus amount
        // unless damageChorusTiles is true, and matching the adjacent-damage mask; null edge cells
        // fail the first test. Setting the flag on acceptance keeps a tile next to two chain tiles
        // from being taken twice.
        if (t != null && t is Tile && !t.InChain && !t.tookAdjDamage)
        {
            if (t.affectedByChorusAmount == 0 || damageChorusTiles)
            {
                if (t.specialMatches(TileBase.SPECIAL_MASK_TAKES_ADJACENT_DMG))
                {
                    t.tookAdjDamage = true;
                    return (Tile) t;
                }
            }
        }
        return null;
    }
    private void tryMarkAdjacent(TileBase t, bool damageChorusTiles)
    {
        // Same checks as tryGetAdjacent; only the flag is set.
        if (t != null && t is Tile && !t.InChain && !t.tookAdjDamage)
        {
            if (t.affectedByChorusAmount == 0 || damageChorusTiles)
            {
                if (t.specialMatches(TileBase.SPECIAL_MASK_TAKES_ADJACENT_DMG))
                {
                    t.tookAdjDamage = true;
                }
            }
        }
    }

    /****   distance   **********************************************/
    public bool isNeighbour(TileBase a, TileBase b)
    {
        // Multi-tiles compare rectangles: each box is widened by 0.1 on every side and any overlap
        // counts, corner contact included. Example: a at x 0 with width 1 spans -0.1 to 1.1; b at
        // x 1 spans 0.9 to 2.1 and overlaps; b at x 2 starts at 1.9 and does not.
        if (a is MultiTile || b is MultiTile)
        {
            float aY = a.getY() - 0.1f;
            float bY = b.getY() - 0.1f;
            float aYMax = aY + a.getH() + 0.2f;
            float bYMax = bY + b.getH() + 0.2f;

            float aX = a.getX() - 0.1f;
            float bX = b.getX() - 0.1f;
            float aXMax = aX + a.getW() + 0.2f;
            float bXMax = bX + b.getW() + 0.2f;

            bool yHit = true;
            yHit = !(bX > aXMax || bXMax < aX || bYMax < aY || bY > aYMax);



            return yHit;
        }
        else
        {
            // Single cells are neighbours when the squared distance is at most 2: dx 1, dy 1 gives
            // 2 and counts, dx 2 gives 4 and does not. A tile compared with itself gives 0 and
            // also counts.
            int dX = a.getX() - b.getX();
            int dY = a.getY() - b.getY();
            return dX * dX + dY * dY <= 2;
        }


    }

    //
    // GETTERS
    //

    public override int getIndex(int x, int y)
    {
        // Unlike getTile, out-of-range coordinates throw here; the direction getters below rely on
        // this for the axis they do not check.
        if (x >= _GridWidth || y >= _GridHeight || x < 0 || y < 0)
        {
            throw new ArgumentOutOfRangeException("trying to get index of cell [" + x + "," + y + "] in a " + _GridWidth + " by " + _GridHeight + " grid");
        }


        return y * _GridWidth + x;
    }

    /// <summary>
    /// Out-of-range coordinates give null, the same as an empty cell.
    /// </summary>
    public override TileBase getTile(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight)
        {
            return null;
        }
        return _Tiles[y * _GridWidth + x];
    }
    public override TileBase getTile(GridPos pos)
    {
        if (pos.x < 0 || pos.y < 0 || pos.x >= _GridWidth || pos.y >= _GridHeight)
        {
            return null;
        }
        return _Tiles[pos.y * _GridWidth + pos.x];
    }
    public override GridCellBG getCellBG(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight)
        {
            return null;
        }
        return _CellBGs[y * _GridWidth + x];
    }

    /// <summary>
    /// Null for cells outside the board, empty cells, and occupants that are not Tile.
    /// </summary>
    public Tile getNonEmptyTile(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight)
        {
            return null;
        }
        TileBase t = _Tiles[y * _GridWidth + x];
        if (t is Tile)
        {
            return (Tile)t;
        }
        return null;
    }


    /// <summary>
    /// Returns the cell's tile only when it wants touches and the point lies inside it; a null cell
    /// also gives null.
    /// </summary>
    public Tile getTouchTile(int x, int y, float overx, float overy)
    {
        if (x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight)
        {
            return null;
        }
        TileBase t = _Tiles[y * _GridWidth + x];
        if (t == null || (t.wantsToBeTouched && t.isInside(overx, overy)))
        {
            return (Tile)t;
        }

        return null;
    }

    /// <summary>
    /// Null in gives null out; otherwise the same as the coordinate overload.
    /// </summary>
    public TileBase getDown(TileBase go)
    {
        if (go != null)
        {
            return getDown(go.getX(), go.getY());
        }
        return null;
    }
    public TileBase getUp(TileBase go)
    {
        if (go != null)
        {
            return getUp(go.getX(), go.getY());
        }
        return null;
    }
    public TileBase getLeft(TileBase go)
    {
        if (go != null)
        {
            return getLeft(go.getX(), go.getY());
        }
        return null;
    }
    public TileBase getRight(TileBase go)
    {
        if (go != null)
        {
            return getRight(go.getX(), go.getY());
        }
        return null;
    }

    /// <summary>
    /// Returns the neighbour only when it is a Tile; edge cells and other TileBase kinds give null.
    /// </summary>
    public Tile getTileDown(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getDown(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileUp(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getUp(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileLeft(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getLeft(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileRight(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getRight(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileDownRight(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getDownRight(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileUpRight(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getUpRight(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileUpLeft(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getUpLeft(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }
    public Tile getTileDownLeft(TileBase go)
    {
        if (go != null)
        {
            TileBase go2 = getDownLeft(go.getX(), go.getY());
            if (go2 is Tile)
            {
                return (Tile)go2;
            }
            return null;
        }
        return null;
    }



    // basic

    public TileBase getDown(int x, int y)
    {
        // Only y is range-checked; an x outside the board reaches getIndex and throws rather than
        // returning null. Down is y - 1, so row 0 is the bottom.
        if (y > 0)
        {
            return _Tiles[getIndex(x, y - 1)];
        }
        return null;
    }
    public TileBase getUp(int x, int y)
    {
        if (y < _GridHeight - 1)
        {
            return _Tiles[getIndex(x, y + 1)];
        }
        return null;
    }
    public TileBase getLeft(int x, int y)
    {
        if (x > 0)
        {
            return _Tiles[getIndex(x - 1, y)];
        }
        return null;
    }
    public TileBase getRight(int x, int y)
    {
        if (x < _GridWidth - 1)
        {
            return _Tiles[getIndex(x + 1, y)];
        }
        return null;
    }

    // diag

    public TileBase getDownLeft(int x, int y)
    {
        // Diagonals check both axes, so for centres inside the board they return null at every
        // edge instead of throwing.
        if (y > 0 && x > 0)
        {
            return _Tiles[getIndex(x - 1, y - 1)];
        }
        return null;
    }
    public TileBase getDownRight(int x, int y)
    {
        if (y > 0 && x < _GridWidth - 1)
        {
            return _Tiles[getIndex(x + 1, y - 1)];
        }
        return null;
    }
    public TileBase getUpLeft(int x, int y)
    {
        if (y < _GridHeight - 1 && x > 0)
        {
            return _Tiles[getIndex(x - 1, y + 1)];
        }
        return null;
    }
    public TileBase getUpRight(int x, int y)
    {
        if (y < _GridHeight - 1 && x < _GridWidth - 1)
        {
            return _Tiles[getIndex(x + 1, y + 1)];
        }
        return null;
    }

    /**********************************************/

    public override TileBase[] getConnected(Tile go)
    {
        // Four slots in the order up, right, down, left; a slot is null at an edge or empty cell.
        // getConnectedTight uses a different order.
        TileBase[] tiles = new TileBase[4];
        tiles[0] = getUp(go);
        tiles[1] = getRight(go);
        tiles[2] = getDown(go);
        tiles[3] = getLeft(go);
        return tiles;
    }

    public bool tryGet3Chain()
    {
        // Returns true at the first centre with a chain; getChain can draw random numbers even
        // during this check.
        List<Tile> all = getAllConnectableTiles();

        for (int i = 0; i < all.Count; i++)
        {
            if (this.getChain(all[i]) != null)
            {
                return true;
            }
        }
        return false;
    }


    public List<Tile> getRandom3Chain()
    {
        // Collects one candidate chain per centre and picks one at random, or null when there are
        // none. Each chain is already randomly trimmed by getChain, so two calls can differ on an
        // unchanged board.
        List<Tile> all = getAllConnectableTiles();
        List<List<Tile>> ret = new List<List<Tile>>(all.Count);

        for (int i = 0; i < all.Count; i++)
        {
            Tile t = all[i];
            List<Tile> chain = getChain(t);
            if (chain != null)
            {
                ret.Add(chain);
            }
        }

        if (ret.Count == 0)
        {
            return null;
        }

        return ret[UnityEngine.Random.Range(0, ret.Count)];

    }

    /// <summary>
    /// Builds a path through center: neighbouring Tiles that are not multi-tiles and match center
    /// are collected in the order left, down, right, up, then diagonals; fewer than two gives null.
    /// Otherwise two are kept at random with center inserted between them. A multi-tile center
    /// collects nothing and so returns null.
    /// </summary>
    private List<Tile> getChain(Tile center)
    {
        // no chain for multitiles
        List<Tile> ret = new List<Tile>(8);

        if (center is MultiTile)
        {
            // exclude

        }
        else
        {
            int x = center.getX();
            int y = center.getY();
            Tile t;
            t = getNonEmptyTile(x - 1, y);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x, y - 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x + 1, y);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x, y + 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x - 1, y - 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x + 1, y + 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x + 1, y - 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
            t = getNonEmptyTile(x - 1, y + 1);
            if (t != null && !(t is MultiTile) && t.matches(center))
            {
                ret.Add(t);
            }
        }
        if (ret.Count < 2)
        {
            return null;
        }


        // Exact equality: center must carry this special and no other bits. Such a center skips
        // the random trim and instead needs two neighbours sharing a color bit.
        if (center.getSpecialBits() == TileBase.SPECIAL_BITS_HAPPEE)
        {
            bool useHappee = false;

            int c = 0;
            int h = ret.Count;
            int ci = 0;

            // Scans from the last neighbour, accumulating color bits in c; the first neighbour
            // overlapping c stops the scan with its bits left in ci. Example colors 1, 2, 1: the
            // scan sees 1 (c = 1), then 2 (c = 3), then 1 overlaps, so ci = 1.
            while (--h >= 0)
            {
                ci = ret[h].getColorBits();
                if ((c & ci) > 0)
                {
                    useHappee = true;
                    break;
                }
                else
                {
                    c |= ci;
                }
            }

            if (!useHappee)
            {
                return null;
            }

            // trim !!
            h = 0;

            // Keeps every neighbour sharing a bit with ci, so the result can exceed three tiles;
            // at least two remain, the one that stopped the scan and an earlier one that
            // overlapped it. In the example both 1s stay and the 2 is removed.
            while (h < ret.Count)
            {
                if ((ret[h].getColorBits() & ci) > 0)
                {
                    h++;
                }
                else
                {
                    ret.RemoveAt(h);
                }
            }

            // Center goes at index 1, after the first kept neighbour.
            ret.Insert(1, center);
            return ret;
        }

        // trim

        while (ret.Count > 2)
        {
            // Removes at random until two remain; Range with int arguments excludes its upper
            // bound, so every current index can be picked.
            ret.RemoveAt(UnityEngine.Random.Range(0, ret.Count));
        }

        // insert
        ret.Insert(1, center);
        return ret;
    }

    public override List<Tile> getConnectedTight(Tile go)
    {
        // Up, down, left, right order; only Tile neighbours are included.
        List<Tile> tiles = new List<Tile>(4);
        Tile up = getTileUp(go);
        if (up != null)
        {
            tiles.Add(up);
        }
        Tile down = getTileDown(go);
        if (down != null)
        {
            tiles.Add(down);
        }
        Tile left = getTileLeft(go);
        if (left != null)
        {
            tiles.Add(left);
        }
        Tile right = getTileRight(go);
        if (right != null)
        {
            tiles.Add(right);
        }
        return tiles;
    }

    public List<Tile> getConnectedTight(Tile go, int filterOutMask)
    {
        List<Tile> tiles = new List<Tile>(4);
        Tile up = getTileUp(go);
        if (up != null)
        {
            // A mask of 0 disables filtering; otherwise a neighbour sharing any special bit with
            // the mask is dropped. Example: mask 4 drops a tile whose special bits are 6 but keeps
            // one with 3.
            if (filterOutMask == 0 || (filterOutMask & up.getSpecialBits()) == 0)
            {
                tiles.Add(up);
            }

        }
        Tile down = getTileDown(go);
        if (down != null)
        {
            if (filterOutMask == 0 || (filterOutMask & down.getSpecialBits()) == 0)
            {
                tiles.Add(down);
            }
        }
        Tile left = getTileLeft(go);
        if (left != null)
        {
            if (filterOutMask == 0 || (filterOutMask & left.getSpecialBits()) == 0)
            {
                tiles.Add(left);
            }
        }
        Tile right = getTileRight(go);
        if (right != null)
        {
            if (filterOutMask == 0 || (filterOutMask & right.getSpecialBits()) == 0)
            {
                tiles.Add(right);
            }
        }
        return tiles;
    }

    public List<Tile> getConnectedTight(Tile go, int filterOutMask, int filterOutBGMask)
    {
        List<Tile> tiles = new List<Tile>(4);
        Tile up = getTileUp(go);
        if (up != null)
        {
            // When filterOutMask is 0 the background mask is ignored as well, because the whole
            // test short-circuits; filtering by background needs a nonzero special mask.
            if (filterOutMask == 0 || ((filterOutMask & up.getSpecialBits()) == 0 && (filterOutBGMask & up.getCurrentBGType()) == 0))
            {
                tiles.Add(up);
            }

        }
        Tile down = getTileDown(go);
        if (down != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & down.getSpecialBits()) == 0 && (filterOutBGMask & down.getCurrentBGType()) == 0))
            {
                tiles.Add(down);
            }
        }
        Tile left = getTileLeft(go);
        if (left != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & left.getSpecialBits()) == 0 && (filterOutBGMask & left.getCurrentBGType()) == 0))
            {
                tiles.Add(left);
            }
        }
        Tile right = getTileRight(go);
        if (right != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & right.getSpecialBits()) == 0 && (filterOutBGMask & right.getCurrentBGType()) == 0))
            {
                tiles.Add(right);
            }
        }
        return tiles;
    }

    public List<Tile> getNeighbourTiles(Tile go, int filterOutMask, int filterOutBGMask)
    {
        // Same two-mask filter as getConnectedTight, over all eight neighbours: up, down, left,
        // right, then up-left, up-right, down-left, down-right.
        List<Tile> tiles = new List<Tile>(8);
        Tile up = getTileUp(go);
        if (up != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & up.getSpecialBits()) == 0 && (filterOutBGMask & up.getCurrentBGType()) == 0))
            {
                tiles.Add(up);
            }

        }
        Tile down = getTileDown(go);
        if (down != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & down.getSpecialBits()) == 0 && (filterOutBGMask & down.getCurrentBGType()) == 0))
            {
                tiles.Add(down);
            }
        }
        Tile left = getTileLeft(go);
        if (left != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & left.getSpecialBits()) == 0 && (filterOutBGMask & left.getCurrentBGType()) == 0))
            {
                tiles.Add(left);
            }
        }
        Tile right = getTileRight(go);
        if (right != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & right.getSpecialBits()) == 0 && (filterOutBGMask & right.getCurrentBGType()) == 0))
            {
                tiles.Add(right);
            }
        }
        Tile upLeft = getTileUpLeft(go);
        if (upLeft != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & upLeft.getSpecialBits()) == 0 && (filterOutBGMask & upLeft.getCurrentBGType()) == 0))
            {
                tiles.Add(upLeft);
            }
        }
        Tile upRight = getTileUpRight(go);
        if (upRight != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & upRight.getSpecialBits()) == 0 && (filterOutBGMask & upRight.getCurrentBGType()) == 0))
            {
                tiles.Add(upRight);
            }
        }
        Tile downLeft = getTileDownLeft(go);
        if (downLeft != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & downLeft.getSpecialBits()) == 0 && (filterOutBGMask & downLeft.getCurrentBGType()) == 0))
            {
                tiles.Add(downLeft);
            }
        }
        Tile downRight = getTileDownRight(go);
        if (downRight != null)
        {
            if (filterOutMask == 0 || ((filterOutMask & downRight.getSpecialBits()) == 0 && (filterOutBGMask & downRight.getCurrentBGType()) == 0))
            {
                tiles.Add(downRight);
            }
        }
        return tiles;
    }

    public List<Tile> getTightShufflableNeighbors(Tile go)
    {
        // Eight neighbours read through getNonEmptyTile, so edges give null instead of throwing; a
        // tile is dropped when specialMatches reports the no-shuffle mask.
        List<Tile> l = new List<Tile>(8);
        int x = go.getX();
        int y = go.getY();

        Tile t;
        t = getNonEmptyTile(x - 1, y);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x, y - 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x + 1, y);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x, y + 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x - 1, y - 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x + 1, y + 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x + 1, y - 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        t = getNonEmptyTile(x - 1, y + 1);
        if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
        {
            l.Add(t);
        }
        return l;
    }

    public List<Tile> getAllNormalTiles(bool includeSuper = true)
    {
        // Only Tiles with no special bits at all; includeSuper false also drops tiles whose super
        // flag is set.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            TileBase t = tiles[i];
            if (t != null && t is Tile && t.getSpecialBits() == 0)
            {
                Tile tile = (Tile)t;
                if (includeSuper || !tile.super)
                {
                    l.Add(tile);
                }

            }
        }

        return l;
    }
    public List<Tile> getAllConnectableTiles(bool includeSuper = true)
    {
        // Tiles sharing no bit with SPECIAL_MASK_CANT_CHAIN; this is the candidate set for the
        // chain search.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            TileBase t = tiles[i];
            if (t != null && t is Tile && (t.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_CHAIN) == 0)
            {
                Tile tile = (Tile)t;
                if (includeSuper || !tile.super)
                {
                    l.Add(tile);
                }

            }
        }

        return l;
    }
    public List<Tile> getAllNonEmptyTiles()
    {
        // Every Tile in the grid, skipping null cells and other TileBase kinds.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] != null && tiles[i] is Tile)
            {
                l.Add((Tile)tiles[i]);
            }
        }

        return l;
    }

    public List<Tile> getAllNonEmptyTilesThatMatch(int colorAndSpecialMask)
    {
        // Keeps a tile when getAllBits shares any bit with the mask, so a mask of 0 returns an
        // empty list.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] is Tile)
            {
                Tile t = tiles[i] as Tile;
                if (t != null && (t.getAllBits() & colorAndSpecialMask) != 0)
                {
                    l.Add(t);
                }

            }
        }

        return l;
    }
    public List<Tile> getAllNonEmptyTilesExclude(int colorAndSpecialMask)
    {
        // The complement of getAllNonEmptyTilesThatMatch over Tiles; a mask of 0 keeps every Tile.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] is Tile)
            {
                Tile t = tiles[i] as Tile;
                if (t != null && (t.getAllBits() & colorAndSpecialMask) == 0)
                {
                    l.Add(t);
                }

            }
        }

        return l;
    }

    public List<Tile> getAllNonEmptyTilesExcludeExact(int colorMask, int special)
    {
        // Colors are compared exactly and specials by overlap: with colorMask 1, a tile whose
        // colors are 3 is kept because 3 is not 1.
        TileBase[] tiles = getTiles();
        List<Tile> l = new List<Tile>(tiles.Length);
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] is Tile)
            {
                Tile t = tiles[i] as Tile;
                if (t != null && t.getColorBits() != colorMask && (t.getSpecialBits() & special) == 0)
                {
                    l.Add(t);
                }

            }
        }

        return l;
    }

    public bool isInside(GridPos pos)
    {
        // Same bounds test getTile uses, without touching the arrays.
        return (pos.x >= 0 && pos.y >= 0 && pos.x < _GridWidth && pos.y < _GridHeight);
    }

}
