/*
 * Base class for scripted level tutorials. The constructor finds or creates two shared UI parents,
 * one tracking the game grid and one above it, and gives each a panel. Subclasses call the mask,
 * finger, arrow, instructor and collider helpers to steer the player through numbered steps. A fog
 * fade-in ends in fadedIn, which advances the step. update() must be called every frame to run the
 * fade tween, the finger animation along a chain and the delayed orientation hook. The many
 * virtual hooks return permissive or inert defaults, and completion can be stored as a per-level
 * bitmask in PlayerPrefs.
 */
using UnityEngine;
using com.rjfun.cc.sim;
using com.valnoza.game;
using Facebook.MiniJSON;
using com.valnoza.config;
using MiscUnityTools.UITransition;
using com.valnoza.config.generated;

public class TutorialModule{
	/// <summary>
	/// The level id is appended to this prefix, and the stored int is a bitmask of completed
	/// locations (see saveCompletedToPrefs).
	/// </summary>
	public const string PREFS_KEY_TUTORIALS = "tutorial_completed_";
	
	protected const string FINGER_SPRITE_NAME = "gloveIcon";
	protected const string ARROW_PREFAB = "Tutorial/TutorialPointer";
	
	/// <summary>
	/// Offset in tile units, added before scaling by the tile graphic size. For tile (2,3) the
	/// finger's top-left pivot lands at (2.25*TILE_GRAPHIC_WIDTH, 3.6*TILE_GRAPHIC_HEIGHT).
	/// </summary>
	private static readonly Vector3 POINTER_OFFSET = new Vector3( 0.25f, 0.6f, 0 );

	/// <summary>
	/// Passed to setDepth, which gives the grid panel this value and the main panel one more. The
	/// default pair is therefore 51/52.
	/// </summary>
	public const int PANEL_DEPTH_GAME = 51;
	public const int PANEL_DEPTH_GAME_POPUP = 15;

	public const int PANEL_DEPTH_POPUP = 60;
	public const int FOG_DEPTH = 10;
	public const int FOGTOP_DEPTH = 11;
	/// <summary>
	/// The finger animation in update cycles through fade in, slide along the chain and fade out,
	/// then loops back to the first tile.
	/// </summary>
	private const int STATE_FADE_IN = 0;
	private const int STATE_DRAW = 1;
	private const int STATE_FADE_OUT = 2;
	/// <summary>
	/// The slide lasts the chain length times this value, so a 5-tile chain takes 1.25 seconds.
	/// </summary>
	private const float DRAW_TIME_PER_TILE = 0.25f;
	private float _DrawDuration = 0;
	
	private const string CAMERA_LAYER_NAME = "UILayerOnTop";
	private const string TOP_LAYER_NAME = "NGUITopAll";

	public const string PARENT_GAMEOBJECT_NAME = "TutorialParent";
	public const string PARENT_GRID_GAMEOBJECT_NAME = "TutorialGridParent";

	protected int _DrawState = STATE_FADE_IN;
	protected float _DrawTimer = 0;
	/// <summary>
	/// Holds the hole and its fogs. Each maskTiles or maskPosition call destroys the previous one
	/// and builds a new one.
	/// </summary>
	protected GameObject _HoleParent = null;

	protected GridPos _CustomSpot;
	protected int _Location = -1;
	protected int _Level = -1;
	protected string _Texto = "";
	protected const int STEP_ENTERING_GAME = 0;
	
	/// <summary>
	/// Step 0 is the entry phase. allowButtonsDefault, handleButton and adjustOrientation all test
	/// for it.
	/// </summary>
	protected int _Step = STEP_ENTERING_GAME;
	protected float _StepTime;
	protected bool _WasPaused = false;
	protected bool _ModuleComplete = false;
	protected bool _FakeConsuUsed = false;

	/// <summary>
	/// True only once saveAsCompleted has run and the current step has lasted over half a second.
	/// Because advance resets _StepTime, it reads false again briefly after any later advance.
	/// </summary>
	public bool moduleComplete { get { return _ModuleComplete && _StepTime > 0.5f; } }

	public bool fakeConsuUsed { get { return _FakeConsuUsed; } }

	protected Tweener _FadeTween;

	private UIAtlas _Atlas;
	/// <summary>
	/// Loaded on first access and cached. If Resources.Load returns null, the next access tries
	/// again.
	/// </summary>
	public UIAtlas Atlas{ 
		get{ if(_Atlas == null){ 
				_Atlas = (UIAtlas)Resources.Load("UIAtlases/tutorial"); 
			}
			return _Atlas;
		}
	}
	private Texture2D _Mask;
	public Texture2D Mask{
		get{ if( _Mask == null ){ 
				_Mask = (Texture2D)Resources.Load("Tutorial/186x186_tutorial_01"); 
			}
			return _Mask;
		}
	}
	/// <summary>
	/// Null when no mask is shown. Otherwise it holds one full-screen fog, or four fogs framing the
	/// hole. isMasking and instructorHidden test it.
	/// </summary>
	protected UITexture[] _Fogs = null;
	protected UITexture _Hole = null;
	protected UISprite _Pointer = null;
	protected TutorialPointer _Arrow = null;
	protected TutorialInstructor _Instructor = null;
	protected float _FogW=0;
	protected float _FogH=0;
	/// <summary>
	/// Tile positions of the highlighted chain. While this and _Pointer are both set, update
	/// animates the finger along it.
	/// </summary>
	protected Vector2[] _Chain = null;
	protected UIPanel _TutPanel;
	protected UIPanel _TutGridPanel;
	
	protected Transform _TutParent;
	protected Transform _TutGridParent;
	/// <summary>
	/// Frames left before doAdjustOrientation runs; counted down in update.
	/// </summary>
	private int _UpdatesToTutorialAdjust;
	/// <summary>
	/// GameObject.Find searches the whole scene for the main parent, while the grid parent is
	/// looked up only among children of the UI parent. Both are reused when present, so successive
	/// modules share them. A panel is added only if missing.
	/// </summary>
	public TutorialModule(int level, int location, string texto="", string personaje = "expmelody") {
		_Location = location;
		_Level = level;
		_Texto = texto;

		Transform uiParent = GeneralManager.GetUIParent();
		GameObject oldmodule = GameObject.Find(PARENT_GAMEOBJECT_NAME);
		if(oldmodule != null) {
			_TutParent = oldmodule.transform;
		}
		else {
			_TutParent = new GameObject(PARENT_GAMEOBJECT_NAME).transform;
		}
		_TutParent.transform.parent = uiParent;
		_TutPanel = _TutParent.gameObject.GetComponent<UIPanel>();
		if(_TutPanel == null) {
			_TutPanel = _TutParent.gameObject.AddComponent<UIPanel>();
			_TutPanel.softBorderPadding = false;
		}

		_TutParent.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_TutParent.transform.localScale = Vector3.one;
		_TutParent.transform.localPosition = Vector3.zero;
		
		Transform oldgridmodule = uiParent.FindChild(PARENT_GRID_GAMEOBJECT_NAME);
		if(oldgridmodule != null) {
			_TutGridParent = oldgridmodule;
		}
		else {
			_TutGridParent = new GameObject(PARENT_GRID_GAMEOBJECT_NAME).transform;
		}
		_TutGridParent.parent = uiParent;
		_TutGridPanel = _TutGridParent.gameObject.GetComponent<UIPanel>();
		if(_TutGridPanel == null) {
			_TutGridPanel = _TutGridParent.gameObject.AddComponent<UIPanel>();
			_TutGridPanel.softBorderPadding = false;
		}

		_TutGridParent.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		setDepth(PANEL_DEPTH_GAME);
		// One tween serves both the fog fade-in of the mask methods and the fade-out of
		// hideHighlights. update copies its x progress into the fog alphas.
		_FadeTween = new Tweener ();
	}

	/// <summary>
	/// The main panel sits one depth above the grid panel, so the instructor and other non-grid
	/// elements draw over the fog.
	/// </summary>
	private void setDepth(int i) {
		_TutPanel.depth = i + 1;
		_TutGridPanel.depth = i;
	}

	
	
	public virtual void reportTurnChange(int changedTo){}
	/// <summary>
	/// Restores every tile collider so the input limits of the tutorial do not outlast the level.
	/// </summary>
	public virtual void reportLevelEnd(){ 
		enableTiles();
	}

	/// <summary>
	/// Subclasses script their behaviour on _Step. Resetting _StepTime restarts the timer that
	/// moduleComplete reads.
	/// </summary>
	protected virtual void advance(){
		_Step++;
		_StepTime = 0;
	}



	public virtual int getMinimumChainLength(){ return 0; }

	public virtual bool allowGrandFinale(){ return false; }

	/// <summary>
	/// The plain fog with no hole, faded in over a second like the other first fogs; fadedIn then
	/// advances the step.
	/// </summary>
	public void maskTiles() {
		maskTiles(0, 0, 0, 0, 0, 1, 1);
	}

	/// <summary>
	/// Works in grid cells. Copying the grid's scale and position first keeps the fog aligned with
	/// the tiles on screen. Without a fade duration the alphas stay as created and fadedIn never
	/// fires, so the step does not advance.
	/// </summary>
	public virtual void maskTiles( int x, int y, float angle, int width, int height, float fadeDuration=0, float dimension=1) {
		if(GameManager.instance != null) {
			Transform b = GameManager.instance.game.getGrid()._GridParent;
			_TutGridParent.localScale = (b.localScale);
			_TutGridParent.localPosition = (b.localPosition);
		}
		// Centre of tile (x,y) in grid-local pixels; tile (2,0) gives (2.5*TILE_GRAPHIC_WIDTH,
		// 0.5*TILE_GRAPHIC_HEIGHT).
		Vector3 center = new Vector3((x+0.5f)*TileBase.TILE_GRAPHIC_WIDTH, (y+0.5f)*TileBase.TILE_GRAPHIC_HEIGHT, 0);
		// Fixed pixel offset from the tile centre to the hole's bottom-left corner; the fogs are
		// placed from this corner too.
		Vector3 off = new Vector3(-80, -73, 0);
		if( _HoleParent != null ) {
			GameObject.Destroy( _HoleParent );
		}
		_HoleParent = new GameObject();
		_HoleParent.gameObject.name = "TutorialHoleParent";
		_HoleParent.transform.parent = _TutGridParent;
		_HoleParent.transform.localScale = Vector3.one;
		_HoleParent.transform.localPosition = center;
		_HoleParent.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		// A height of 0 means no hole: a single square fog, twice DEV_RESOLUTION_H on each side,
		// dims everything.
		if(height == 0) {
			UITexture bottomfog = new GameObject().AddComponent<UITexture>();
			bottomfog.gameObject.name = "fog0";
			bottomfog.mainTexture = Mask;
			bottomfog.transform.parent = _HoleParent.transform;
			bottomfog.transform.localScale = Vector3.one;
			bottomfog.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			bottomfog.depth = FOG_DEPTH;
			bottomfog.pivot = UIWidget.Pivot.Center;
			// This sets the world position rather than the local one, so this fog centres on the
			// world origin, not on the tile.
			bottomfog.transform.position = Vector3.zero;

			bottomfog.width = (int)ScreenSizer.DEV_RESOLUTION_H * 2;
			bottomfog.height = (int)ScreenSizer.DEV_RESOLUTION_H * 2;
			_Fogs = new UITexture[1];
			_Fogs[0] = bottomfog;
		}
		else {
			int w = CalculateHoleGraphicWidth(width);
			int h = CalculateHoleGraphicWidth(height);
			_Hole = new GameObject().AddComponent<UITexture>();
			_Hole.mainTexture = (Texture)Resources.Load<Texture2D>("Tutorial/" + getMaskName());
			_Hole.gameObject.name = "TutorialHole";
			_Hole.pivot = UIWidget.Pivot.BottomLeft;
			_Hole.transform.parent = _HoleParent.transform;
			_Hole.transform.localScale = Vector3.one;
			_Hole.transform.localPosition = off;
			_Hole.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			_Hole.depth = FOG_DEPTH;
			_Hole.width = w;
			_Hole.height = h;


			// Fog 0 covers everything above the hole and fog 1 everything below. Both are
			// 3*DEV_RESOLUTION_H square and start 1.5*DEV_RESOLUTION_H left of the hole's corner.
			// Fogs 2 and 3 are strips of the hole's height on its left and right.
			float space = 1.5f;  //this can be tuned
			int divideAmount = 3; //same thing here
			_Fogs = new UITexture[4];
			for(int i = 0 ; i < _Fogs.Length ; i++) {
				UITexture f = new GameObject().AddComponent<UITexture>();
				f.gameObject.name = "fog" + i;
				f.mainTexture = Mask;
				f.transform.parent = _HoleParent.transform;
				f.transform.localScale = Vector3.one;
				f.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
				f.depth = FOG_DEPTH;
				if(i == 0) {
					f.pivot = UIWidget.Pivot.BottomLeft;
					f.transform.localPosition = new Vector3(-ScreenSizer.DEV_RESOLUTION_H * space
					                                        ,h,0) + off;
					f.width = (int) ScreenSizer.DEV_RESOLUTION_H * divideAmount;
					f.height = (int) ScreenSizer.DEV_RESOLUTION_H * divideAmount;
				}
				else if(i == 1) {
					f.pivot = UIWidget.Pivot.TopLeft;
					f.transform.localPosition = new Vector3(-ScreenSizer.DEV_RESOLUTION_H * space,
					                                        0,0) + off; 
					f.width = (int) ScreenSizer.DEV_RESOLUTION_H * divideAmount;
					f.height = (int) ScreenSizer.DEV_RESOLUTION_H * divideAmount;
				}
				else if(i == 2) {
					f.pivot = UIWidget.Pivot.BottomRight;
					f.transform.localPosition = off ;
					f.width = (int) ScreenSizer.DEV_RESOLUTION_H;
					f.height = h;
				}
				else {
					f.pivot = UIWidget.Pivot.BottomLeft;
					// The right strip starts at the hole's right edge.
					f.transform.localPosition = new Vector3(_Hole.width,0,0) + off;
					f.width = (int) ScreenSizer.DEV_RESOLUTION_H;
					f.height = h;
				}
				_Fogs[i] = f;
			}
			// Rotation and scale are applied to the shared parent, so the fogs stay attached to
			// the hole's edges.
			_HoleParent.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
			_HoleParent.transform.localScale = _HoleParent.transform.localScale * dimension;
		}
		// Every alpha starts at 0 while the tween runs from 0 to 1. When the tween finishes,
		// fadedIn advances the step.
		if(fadeDuration > 0) {
			_FadeTween.easeFromTo( Vector3.zero, Vector3.one, fadeDuration, Easing.Linear, fadedIn);
			if(_Hole != null) {
				_Hole.alpha = 0;
			}
			for(int i = _Fogs.Length; --i >= 0;){
				_Fogs[i].alpha = 0;
			} 
		}
	}

	/// <summary>
	/// Pixel size of a hole spanning w tiles. Virtual so subclasses can pad or shrink it.
	/// </summary>
	protected virtual int CalculateHoleGraphicWidth(int w) {
		return TileBase.TILE_GRAPHIC_WIDTH * w;
	}
	protected virtual int CalculateHoleGraphicHeight(int h) {
		return TileBase.TILE_GRAPHIC_HEIGHT * h;
	}
	
	/// <summary>
	/// Same fog layout, but centred on a world position with a hole size in pixels. Depth follows
	/// whether a popup is open (60/61, otherwise 15/16). The grid scale copied here is set back to
	/// one below, so only the grid's position is kept.
	/// </summary>
	public virtual void maskPosition( float x, float y, float angle, int width, int height, float fadeDuration = 0 ) {
		if(GameManager.instance != null) {
			Transform b = GameManager.instance.game.getGrid()._GridParent;
			_TutGridParent.localScale = (b.localScale);
			_TutGridParent.localPosition = (b.localPosition);
		}

		//set depth accordingly to open popups
		if(PopupManager.instance.isPopupOpen()) {
			setDepth(PANEL_DEPTH_POPUP);
		}
		else {
			setDepth(PANEL_DEPTH_GAME_POPUP);
		}
		_TutGridParent.transform.localScale = Vector3.one;

		Vector3 center = new Vector3(x,y,0);
		Vector3 off = Vector3.zero;
		if( _HoleParent != null ) {
			GameObject.Destroy( _HoleParent );
		}
		_HoleParent = new GameObject();
		_HoleParent.gameObject.name = "TutorialHoleParentPos";
		_HoleParent.transform.parent = _TutGridParent;
		_HoleParent.transform.localScale = Vector3.one;
		_HoleParent.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_HoleParent.transform.localScale = Vector3.one;

		_HoleParent.transform.position = center;
		_Hole = new GameObject().AddComponent<UITexture>();
		_Hole.mainTexture = (Texture)Resources.Load<Texture2D>("Tutorial/" + getMaskName());
		_Hole.gameObject.name = "TutorialHole";
		_Hole.pivot = UIWidget.Pivot.Center;
		_Hole.transform.parent = _HoleParent.transform;
		_Hole.transform.localScale = Vector3.one;
		_Hole.transform.localPosition = off;
		_Hole.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Hole.depth = FOG_DEPTH;
		_Hole.width = width;
		_Hole.height = height;
		
		// Integer halves, so a width of 101 gives 50.
		int halfH = height / 2;
		int halfW = width / 2;
		_Fogs = new UITexture[4];
		for(int i = 0 ; i < _Fogs.Length ; i++) {
			UITexture f = new GameObject().AddComponent<UITexture>();
			f.gameObject.name = "fog" + i;
			f.mainTexture = Mask;
			f.transform.parent = _HoleParent.transform;
			f.transform.localScale = Vector3.one;
			f.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			f.depth = FOG_DEPTH;

			// Fogs 0 and 1 are 4R wide and 2R tall, starting 2R left, with R = DEV_RESOLUTION_H.
			// The side strips are 2R wide. With width 200 and height 100, fog 0's bottom-left sits
			// at (-2R, 50) and fog 2's bottom-right at (-100, -50).
			float sm = ScreenSizer.DEV_RESOLUTION_H;
			Vector2 p;
			if(i == 0) {
				f.pivot = UIWidget.Pivot.BottomLeft;
				p = new Vector2( -sm*2, halfH);
				f.width = (int) (sm * 4);
				f.height = (int) (sm * 2);
			}
			else if(i == 1) {
				f.pivot = UIWidget.Pivot.TopLeft;
				p = new Vector2(-sm*2, -halfH); 
				f.width = (int) (sm * 4);
				f.height = (int) (sm * 2);
			}
			else if(i == 2) {
				f.pivot = UIWidget.Pivot.BottomRight;
				p = new Vector2(-halfW, -halfH); 
				f.width = (int) (sm * 2);
				f.height = height;
			}
			else {
				f.pivot = UIWidget.Pivot.BottomLeft;
				p = new Vector2(halfW, -halfH);
				f.width = (int) (sm * 2);
				f.height = height;
			}
			f.transform.localPosition = p;
			_Fogs[i] = f;
		}
		_HoleParent.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		if(fadeDuration > 0) {
			_FadeTween.easeFromTo( Vector3.zero, Vector3.one, fadeDuration, Easing.Linear, fadedIn );
			_Hole.alpha = 0;
			for(int i = _Fogs.Length; --i >= 0;){
				_Fogs[i].alpha = 0;
			} 
		} 
	}

	protected virtual void fadedIn(){ 
		advance();
	}

	protected virtual void fadedOut(){ 
		advance();
	}

	
	/// <summary>
	/// Uses bitmask tests: a tile keeps setColliderStatus if its colour bits overlap color or its
	/// special bits overlap special. Passing 0 for one mask disables that test, and every other
	/// tile has its collider disabled.
	/// </summary>
	protected void disableTilesExceptColor( int color, int special ){
		GridRectangular grid = GameManager.instance.game.getGrid();
		foreach( TileBase t in grid.getTiles() ) {
			if( (t.getColorBits() & color) != 0 || (t.getSpecialBits() & special) != 0 ) {
				t.setColliderStatus();
			}
			else {
				t.disableCollider();
			}
		}
	}

	/// <summary>
	/// Disables every tile, then calls setColliderStatus on each listed position that has a
	/// non-empty tile. Coordinates are truncated to int. With null positions, every tile stays
	/// disabled.
	/// </summary>
	protected void disableTilesExcept( Vector2[] positions = null){
		GridRectangular grid = GameManager.instance.game.getGrid();
		foreach( TileBase t in grid.getTiles() ) {
			if( t != null ) {
				t.disableCollider();
			}
		}
		if( positions != null ) {
			foreach( Vector2 p in positions ) {
				Tile t = grid.getNonEmptyTile( (int)p.x, (int)p.y );
				if( t != null ) {
					t.setColliderStatus();
				}
			}
		}
	}

	/// <summary>
	/// Single-position form: every tile is disabled, then only the tile at position, if any, is
	/// restored.
	/// </summary>
	protected void disableTilesExcept( GridPos position){
		GridRectangular grid = GameManager.instance.game.getGrid();
		foreach( TileBase t in grid.getTiles() ) {
			t.disableCollider();
		}

		Tile tile = grid.getNonEmptyTile( position.x, position.y );
		if( tile != null ) {
			tile.setColliderStatus();
		}
	}

	/// <summary>
	/// Does nothing without a game manager or game, so reportLevelEnd and destroyMasks can call it
	/// at any time.
	/// </summary>
	protected void enableTiles(){
		if(GameManager.instance != null && GameManager.instance.game != null) {
			GridRectangular grid = GameManager.instance.game.getGrid();
			foreach( TileBase t in grid.getTiles() ) {
				if( t != null ) {
					t.setColliderStatus();
				}
			}
		}
	}

	/// <summary>
	/// With a delay, the shared tween runs from 1 to 0, so update fades the fogs out before
	/// destroyMasks runs. With no delay, the masks are destroyed at once.
	/// </summary>
	protected void hideHighlights(float delay=0){
		if(delay == 0){
			destroyMasks();
		} else {
			_FadeTween.easeFromTo( Vector3.one, Vector2.zero, delay, null, destroyMasks );
		}
	}
	
	/// <summary>
	/// Clearing _Chain stops the finger animation in update. The arrow, the instructor and
	/// _HoleParent itself are left in place.
	/// </summary>
	protected void destroyMasks() {
		if( _Fogs != null ) {
			for( int i = 0 ; i < _Fogs.Length ; i++ ) {
				if( _Fogs[i] != null ) {
					GameObject.Destroy( _Fogs[i].gameObject );
				}
			}
			_Fogs = null;
		}
		if( _Pointer != null ) {
			GameObject.Destroy( _Pointer.gameObject );
			_Pointer = null;
		}
		if( _Hole != null ) {
			GameObject.Destroy( _Hole.gameObject );
			_Hole = null;
		}
		_Chain = null;

		enableTiles();
	}
	
	protected void hideFinger() {
		if( _Pointer != null ) {
			GameObject.Destroy( _Pointer.gameObject );
			_Pointer = null;
		}
	}

	/// <summary>
	/// Re-enables all tiles first, so an earlier restriction is cleared before the optional
	/// single-tile one. The existing finger is reused and placed statically on the tile.
	/// </summary>
	protected void pointAndOnlyEnableTile( GridPos position, bool disable ) {
		enableTiles();
		if( disable ){
			disableTilesExcept( position );
		}

		if( _Pointer == null ) {
			_Pointer = new GameObject().AddComponent<UISprite>();
		}
		_Pointer.gameObject.name = FINGER_SPRITE_NAME;
		_Pointer.transform.parent = _TutGridParent;
		_Pointer.transform.localScale = Vector3.one;
		_Pointer.atlas = Atlas;
		_Pointer.spriteName = FINGER_SPRITE_NAME;
		_Pointer.pivot = UIWidget.Pivot.TopLeft;
		
		_Pointer.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Pointer.depth = FOGTOP_DEPTH;
		float cx = (POINTER_OFFSET.x + position.x) * TileBase.TILE_GRAPHIC_WIDTH;
		float cy = (POINTER_OFFSET.y + position.y) * TileBase.TILE_GRAPHIC_HEIGHT;
		Vector3 c = new Vector3(cx,cy,POINTER_OFFSET.z);
		
		_Pointer.transform.localPosition = c;
		_Pointer.MakePixelPerfect();
	}


	/// <summary>
	/// The prefab is instantiated once and reused. The grid flag picks the parent that follows the
	/// grid or the plain tutorial parent, and position is in world space. With a popup open the
	/// arrow draws at ongoingDepth+5, otherwise at 15.
	/// </summary>
	protected void arrowHighlight( Vector2 position, float angle, bool grid = true ) {
		if( _Arrow == null ) {
			_Arrow = (TutorialPointer)MonoBehaviour.Instantiate( (UnityEngine.Object)Resources.Load<TutorialPointer>(ARROW_PREFAB));
		}
		if(grid) {
		  _Arrow.transform.parent = _TutGridParent;
		}
		else {
		  _Arrow.transform.parent = _TutParent;
		}
		_Arrow.transform.localScale = Vector3.one;
		_Arrow.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Arrow.transform.position = position;
		_Arrow.transform.localRotation = Quaternion.AngleAxis( angle, Vector3.forward );

		//set depth accordingly to open popups
		if(PopupManager.instance.isPopupOpen()) {
			_Arrow.depth = PopupManager.ongoingDepth+4+1;
		}
		else{
			_Arrow.depth = PANEL_DEPTH_GAME_POPUP;
		}
		_Arrow.show();
	}
	
	protected void hideArrow() {
		if( _Arrow != null ) {
			_Arrow.hide();
		}
	}

	/// <summary>
	/// Input is limited to the chain tiles. A finger is created or reused only for chains of two or
	/// more tiles; it starts invisible on the first tile so update can fade it in and slide it.
	/// </summary>
	protected void highlightChain( Vector2[] positions ) {
		_DrawDuration = positions.Length * DRAW_TIME_PER_TILE;
		disableTilesExcept( positions );
		_Chain = positions;
		if( _Chain.Length > 1 ) {
			if( _Pointer == null ) {
				_Pointer = new GameObject().AddComponent<UISprite>();
			}
			_Pointer.gameObject.name = FINGER_SPRITE_NAME;
			_Pointer.transform.parent = _TutGridParent;
			_Pointer.transform.localScale = Vector3.one;
			_Pointer.atlas = Atlas;
			_Pointer.spriteName = FINGER_SPRITE_NAME;
			_Pointer.pivot = UIWidget.Pivot.TopLeft;
			
			_Pointer.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			_Pointer.depth = FOGTOP_DEPTH;
			float cx = (POINTER_OFFSET.x + _Chain[0].x) * TileBase.TILE_GRAPHIC_WIDTH;
			float cy = (POINTER_OFFSET.y + _Chain[0].y) * TileBase.TILE_GRAPHIC_HEIGHT;
			Vector3 c = new Vector3(cx,cy,POINTER_OFFSET.z);
			
			_Pointer.transform.localPosition = c;
			_Pointer.alpha = 0;
			_Pointer.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// The prefab is instantiated once, and its panel depths are set from the main panel's depth at
	/// that moment. GetComponentsInChildren also returns the root panel, so the root ends at +2
	/// like its children. Later calls only refresh the text and placement.
	/// </summary>
	public TutorialInstructor showInstructor( string text, int instructorPos = 0, bool shadow = true, bool showButton = false, string character = "expmelody", bool alpha=true, float? delay = null) {
		if( _Instructor == null ) {
			GameObject prefab = (GameObject)MonoBehaviour.Instantiate( Resources.Load<GameObject>("Tutorial/TutorialInstructor") );
			_Instructor = prefab.GetComponent<TutorialInstructor>();
			UIPanel panel = prefab.GetComponent<UIPanel>();
			panel.depth = _TutPanel.depth+1;
			var children = prefab.GetComponentsInChildren<UIPanel>();
			foreach( UIPanel p in children ){
				p.depth = _TutPanel.depth+2;
			}
		}
		_Instructor.setGuyPlacement( text, showButton, character, instructorPos, shadow, delay );
		_Instructor.transform.parent = _TutParent; 
		_Instructor.transform.localScale = Vector3.one;
		_Instructor.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		return _Instructor;
	}
	
	/// <summary>
	/// When not immediate, the instructor plays its hide and calls destroyInstructor when done. If
	/// there is no instructor, nothing happens.
	/// </summary>
	public void hideInstructor(bool immediate = true) {
		if( immediate ) {
			destroyInstructor();
		}
		else if( _Instructor != null ) {
			_Instructor.hide(destroyInstructor);
		}
	}
	
	public void destroyInstructor() {
		if( _Instructor != null ) {
			GameObject.Destroy( _Instructor.gameObject );
			_Instructor = null;
		}
	}
	
	/// <summary>
	/// True only when neither fog nor instructor exists; a finger or arrow alone does not count.
	/// </summary>
	public bool instructorHidden() {
		return _Fogs == null && _Instructor == null;
	}
	
	public bool allowButtonsDefault() {
		return instructorHidden() && _Step > 0;
	}
	/// <summary>
	/// The base denies consumables and both banners; subclasses opt in by overriding these hooks.
	/// </summary>
	public virtual bool consumableAllowed( ConsumableItem item ){ return false; }
	public virtual bool startBannerAllowed() { return false; }
	public virtual bool endBannerAllowed() { return false; }
	
	/// <summary>
	/// Orientation countdown: with ADJUST_DELAY_TUTORIAL at 3, the third frame reaches 0 and calls
	/// doAdjustOrientation. The extra decrement then takes the count to -1, which ends the block.
	/// </summary>
	public virtual void update() {
		float dt = Time.deltaTime;
		if(_UpdatesToTutorialAdjust > 0){
			_UpdatesToTutorialAdjust--;
			if(_UpdatesToTutorialAdjust == 0){
				doAdjustOrientation();
				_UpdatesToTutorialAdjust--;
			}
		}
		_StepTime += dt;
		if(_FadeTween.animating) {
			_FadeTween.update(true);
			if(_Hole != null) {
				_Hole.alpha = _FadeTween.progression.x;
			}	
			if(_Fogs != null) {
				for(int i = _Fogs.Length; --i >= 0;){
					_Fogs[i].alpha = _FadeTween.progression.x;
				} 
			} 
		}
		
		if( _Chain != null && _Pointer != null ) {
			if( _DrawState == STATE_FADE_IN ) {
				// Alpha rises by the frame time, so the fade-in takes about one second.
				_Pointer.alpha += dt;
				if(_Pointer.alpha >= 1) {
					_DrawState = STATE_DRAW;
				}
			}
			else if( _DrawState == STATE_DRAW ) {
				_DrawTimer += dt;
				if(_DrawTimer < _DrawDuration) {
					// Worked case: with 3 tiles the duration is 0.75 s and each segment 0.375 s.
					// At a timer of 0.5, index = (int)(0.5/0.75*2) = 1 and p = 0.125/0.375 ≈ 0.33,
					// so the finger is a third of the way from tile 1 to tile 2. index stays below
					// Length-1 because the timer is below the duration.
					float timePerTile = _DrawDuration / (_Chain.Length-1);
					int index = (int) ( (_DrawTimer / _DrawDuration) * (_Chain.Length-1) );
					float p = (_DrawTimer % timePerTile)/timePerTile;
					Vector3 position = (Vector3)(((_Chain[index+1] - _Chain[index]) * p) + _Chain[index]);
					float cx = (POINTER_OFFSET.x + position.x) * TileBase.TILE_GRAPHIC_WIDTH;
					float cy = (POINTER_OFFSET.y + position.y) * TileBase.TILE_GRAPHIC_HEIGHT;
					Vector3 c = new Vector3(cx,cy,POINTER_OFFSET.z);
					_Pointer.transform.localPosition = c;
				}
				else {
					// Once the duration has passed, the finger snaps to the last tile, the timer
					// resets and fading out begins.
					int lastIndex = _Chain.Length-1;
					_DrawTimer = 0;
					_DrawState = STATE_FADE_OUT;
					float cx = (POINTER_OFFSET.x + _Chain[lastIndex].x) * TileBase.TILE_GRAPHIC_WIDTH;
					float cy = (POINTER_OFFSET.y + _Chain[lastIndex].y) * TileBase.TILE_GRAPHIC_HEIGHT;
					Vector3 c = new Vector3(cx,cy,POINTER_OFFSET.z);
					_Pointer.transform.localPosition = c;
				}
			}
			else if( _DrawState == STATE_FADE_OUT ) {
				// After fading out, the finger jumps back to the first tile and the cycle repeats.
				_Pointer.alpha -= dt;
				if(_Pointer.alpha <= 0) {
					_DrawState = STATE_FADE_IN;
					float cx = (POINTER_OFFSET.x + _Chain[0].x) * TileBase.TILE_GRAPHIC_WIDTH;
					float cy = (POINTER_OFFSET.y + _Chain[0].y) * TileBase.TILE_GRAPHIC_HEIGHT;
					Vector3 c = new Vector3(cx,cy,POINTER_OFFSET.z); 
					_Pointer.transform.localPosition = c;
				}			 
			}
		}
	}

	public virtual void reportGrandFinale(){}

	public virtual void reportchainLength(int val){}

	public virtual void reportBossAbilityStarting() {}

	public virtual string getMaskName() {
		return "186x186_tutorial_06";
	}
	
	/// <summary>
	/// Destroys every child of both parents, looping from the last index down. The parents stay so
	/// the next module can reuse them.
	/// </summary>
	public void clean() {
		int count = 0;
		if( _TutGridParent != null ) {
			count = _TutGridParent.childCount;
			while(count > 0){
				GameObject.Destroy( _TutGridParent.GetChild(--count).gameObject );
			}
		}
		if( _TutParent != null ) {
			count = _TutParent.childCount;
			while(count > 0){
				GameObject.Destroy( _TutParent.GetChild(--count).gameObject );
			}
		}
	}
	
	/// <summary>
	/// The flag is always set, but PlayerPrefs is written only when isRepeating is false. The base
	/// returns true, so only overriding subclasses persist completion.
	/// </summary>
	public virtual void saveAsCompleted() {
		_ModuleComplete = true;
		if(!isRepeating()) {
			saveCompletedToPrefs( _Level, _Location );
		}
	}
	
	protected virtual bool isRepeating(){ return true; }
	
	/// <summary>
	/// The location is ORed in as a bit: stored 1 with location 4 becomes 5, and saving the same
	/// location again leaves the value unchanged.
	/// </summary>
	protected void saveCompletedToPrefs( int levelTutID, int location ) {
		int cur = PlayerPrefs.GetInt(PREFS_KEY_TUTORIALS+levelTutID, 0);
		PlayerPrefs.SetInt(PREFS_KEY_TUTORIALS+levelTutID, cur | location);
	}

	public virtual void okPressed(){}
	public virtual bool buyForFree(string id){ return false; }
	public virtual bool showFreePrice(string id){
		Debug.Log("SHOWFREEPRCE BASE");
		return false; 
	}

	public virtual void reportPopupOpened( System.Type t ){}
	public virtual void reportPopupClosed( System.Type t ){}
	public virtual void reportPopupClosedOut( System.Type t ){}

	/// <summary>
	/// In step 0, FBLogin and ClosePopup return true while a PreGamePopup is open. BoosterInfo
	/// returns false while an instructor exists. The listed actions return false, and any other
	/// action, including null, returns true.
	/// </summary>
	public virtual bool handleButton( string action = null ) {
		if(_Step == 0) {
			if(action == "FBLogin" || action == "ClosePopup") {
				if(	PopupManager.instance.getOpenPopupOfType<PreGamePopup>() != null ) {
					return true;
				}
			}
		}
		if( action == "BoosterInfo" && _Instructor != null ) {
			return false;
		}
		if( action == "FBFriend" ||
		    action == "FBLogin" ||
			action == "Settings" ||
		    action == "BuyLifes" ||
		    action == "AddGold" ||
			action == "AddSilver" ||
			action == "ClosePopup" ||
			action == "BoosterInfo" ||
			action == "applause" ||
			action == "discoball" ||
			action == "mic" ||
			action == "notes" ||
			action == "soundbox" ||
			action == "spots" ||
			action == "bubbleToHappee" ||
			action == "CancelConsumable" ||
			action == "UseConsumable")	{
			return false;
		}
		return true;
	}
	
	public virtual void collectedWrongColour(){}
	public virtual int fakeConsumableAmount( string itemID ) { return 0; }
	public virtual void reportConsuTileSelected() {}
	public virtual void useFakeConsumable() {
		_FakeConsuUsed = true;
	}
	/// <summary>
	/// True while any of fog, finger or hole exists; the arrow and instructor are not counted.
	/// </summary>
	public virtual bool isMasking(){
		return (_Fogs != null) || (_Pointer != null) || (_Hole != null);
	}

	public virtual bool pauseGame( int state ){
		return false;
	}
	public virtual bool allowInfect() { return true; }

	public virtual bool hideObjectives() { return false; }

	public virtual GridPos[] getSpecialCoordinates() { return null; }

	public virtual void reportBannerClosing(System.Type type) {
	}

	public virtual bool preventTopBarInPopup() {
		return false;
	}
	
	/// <summary>
	/// Clears keys 0 through LastLevelID inclusive. int.Parse throws if that setting is not
	/// numeric.
	/// </summary>
	public static void resetAll() {
		for(int i = 0; i <= int.Parse(Config.Instance.TuningManager.All[0].LastLevelID); i++) {
			PlayerPrefs.SetInt(PREFS_KEY_TUTORIALS+i, 0);
		}
	}
	public virtual bool showScore() {
		return true;
	}
	public virtual void objectivesFadedIn() {
	}
	public virtual bool chorusAllowed() {
		return true;
	}
	public virtual void setCustomSpot(GridPos pos) {
		_CustomSpot = pos;
	}
	
	public virtual void reportTopBarDown() {
	}
	public virtual void screenTapped() {
	}
	public virtual void screenTimer() {
	}
	/// <summary>
	/// Instead of adjusting at once, this starts the frame countdown that update runs.
	/// </summary>
	public void adjustOrientation(){
		if(_Step > 0) { // Don't adjust the orientation if we are in the prelude phase...
			_UpdatesToTutorialAdjust = ScreenSizer.ADJUST_DELAY_TUTORIAL;
		}
	}
	private void doAdjustOrientation(){
	}

	public virtual bool delayChorusSFX() { return false; }
	/// <summary>
	/// By default the bundle amount is the entry's BundleSize1.
	/// </summary>
	public virtual int fakeConsumableBundle1Amount(ConsumablesEntry entry) {
		return entry.BundleSize1;
	}
}
