/*
 * Holds the state that game modes share: the current level, the loaded grid, its boss tile and the
 * turn counters. init must run before LoadGrid, which reads the stored level to build the grid,
 * takes the first MultiTile found as the boss tile and sets every turn count to the level's
 * allowance. consumeTurn and addTurns keep the counters in step, and consumeTurn toggles the
 * attention button at five or fewer turns left. reset clears the load flags and the boss tile but
 * leaves the counters for the next LoadGrid.
 */
using UnityEngine;

public abstract class GameBase {
    private Level _Level;
    private int   _TurnsLeft;
	// turns left of the original allowance; not consumed in finale mode
	private int   _TurnsLeftOfOriginals;
    private int   _TurnsUsed;
    private int   _TotalTurns;
    protected GridRectangular _Grid;

    protected MultiTile _BossTile;

    protected bool _Initialized;
    protected bool _GridLoaded;

    public bool initialized {
        get { return _Initialized; }
    }

    public bool GridLoaded {
        get { return _GridLoaded; }
    }

	public virtual void init(bool cameFromMap) {
        _Level = GameManager.instance.currentLevel;
    }

    public virtual void LoadGrid()
    {
		_Grid = new GridRectangular ();
        _Grid.init(_Level.width, _Level.height, _Level);

        foreach (TileBase tile in _Grid.getTiles())
        {
            if (tile is MultiTile)
            {
                _BossTile = (MultiTile)tile;
                break;
            }
        }
        _TotalTurns = _TurnsLeft = _TurnsLeftOfOriginals = _Level.turnsAllowed;
        _TurnsUsed = 0;

        _GridLoaded = true;
    }
		
	public virtual void onFocus(bool focus) {}

	public virtual void handleTouchInput (Vector2 touchPos, TouchPhase phase) {}

	public GridRectangular getGrid() { return _Grid; }

	public GridDraw getGridDraw() { return _Grid._GridDraw; }

	public virtual void consumeTurn(bool inFinaleMode) {
        // On endless-turn levels no counter changes, but the attention button below is still
        // updated.
        if (!_Level.endlessTurns)
        {
			// The originals count drops only outside finale mode and stops at 0.
			if (!inFinaleMode && _TurnsLeftOfOriginals>0) {
				_TurnsLeftOfOriginals--;
			}
            _TurnsLeft--;
            _TurnsUsed++;
        }
		
		Debug.Log("_TurnsAllowInGame: "+_TurnsLeft);
		
		// For example, 6 turns left stops the attention effect and 5 starts it.
		if (_TurnsLeft>5) {
			AttentionButtonColor.instance.Parar();
		}
		else {
			AttentionButtonColor.instance.Iniciar();
		}
	}

    public void addTurns(int amount)
    {
        // Added turns also count toward the original allowance.
        _TurnsLeft += amount;
        _TotalTurns += amount;
		_TurnsLeftOfOriginals += amount;
    }

    public int turnsLeft { get { return _TurnsLeft; } }

	public int turnsLeftOriginal { get {return _TurnsLeftOfOriginals; } }

    public int levelTurnLimit { get { return _TotalTurns; } }

    public int turnsUsed { get { return _TurnsUsed; } }

    public Level currentLevel { get { return _Level; } }

    public MultiTile bossTile { get { return _BossTile; } }

    public virtual void reset() {
		AttentionButtonColor.instance.Parar();
        _Initialized = false;
        _GridLoaded = false;
        _BossTile = null;
    }
}
