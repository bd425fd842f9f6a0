/*
 * Drives the on-screen look of one board tile. It picks a pooled animation object that matches the
 * tile's color or special bits and places it under the bottom pivot or directly on this object.
 * Each frame it animates two pivots: a touch scale and a pop-in scale, a bobbing hop while the
 * tile sits in a chain, and a randomly timed idle animation. updateGraphics reads the tile's bits
 * to choose and configure the animation, then refreshes the multiplier icon; setInChain and reset
 * restore scale and position afterwards. setTile must be called before Update, updateGraphics or
 * the pivot setters run, because they read _Tile without a null check.
 */
using UnityEngine;

public class TileGraphics : MonoBehaviour
{
    public const float SCALE_SELECTED_COLOR = 1.15f;
    public const float SCALE_UNSELECTED_COLOR = 0.94f;
    public const int OFFSET_MONSTERS = 98;
    /// <summary>
    /// Half the tile graphic's width to the right and half its height downward; UpdateSpecialIcon
    /// adds this to the tile position, so a 100 by 100 graphic would put the icon at (50, -50, 0)
    /// from the tile.
    /// </summary>
    private static Vector3 _IconOffset = new Vector3(TileBase.TILE_GRAPHIC_WIDTH, -TileBase.TILE_GRAPHIC_HEIGHT, 0) * 0.5f;
    public static Vector3 IconOffset{get{return _IconOffset;}}

    /// <summary>
    /// Local offsets that setCurrentAnimByMask gives each pooled animation under the bottom pivot;
    /// only y differs, lifting each kind of graphic by its own amount.
    /// </summary>
    public static Vector3 OFFSET_BLUE = new Vector3(0, 88, 0);
    public static Vector3 OFFSET_GREEN = new Vector3(0, 98, 0);
    public static Vector3 OFFSET_PURPLE = new Vector3(0, 86, 0);
    public static Vector3 OFFSET_RED = new Vector3(0, 103, 0);
    public static Vector3 OFFSET_YELLOW = new Vector3(0, 98, 0);
    public static Vector3 OFFSET_SPECIAL_HAPPEE = new Vector3(0, 98, 0);
    public static Vector3 OFFSET_SPECIAL_VACANT = new Vector3(0, -25, 0);
    public static Vector3 OFFSET_SPECIAL_DELIVER = new Vector3(0, 98, 0);
    public static Vector3 OFFSET_SPECIAL_GRUMPEE = new Vector3(0, 98, 0);
    public static Vector3 OFFSET_SPECIAL_B_GRUMP = new Vector3(0, 88, 0);


    // Pivot points to apply transformations on separately (for animated floating/morphing tiles effect)
    protected Tile _Tile;
    /// <summary>
    /// Optional component; while an animation exists, Update enables it only when Rotate is true
    /// and otherwise snaps this object's rotation back to identity.
    /// </summary>
    protected TweenRotation tweenRotation;
    /// <summary>
    /// Receives the touch scale tween, setScaleBottomPivot and setRot; color and critter animations
    /// are parented here, while ice and toboggan are not.
    /// </summary>
    public Transform _BottomPivot;
    /// <summary>
    /// The pooled animation now shown; _CurrentType keeps the key it was fetched with, which is
    /// also the pool key used when it is released.
    /// </summary>
    protected TileAnimBase _CurrentAnim;
    protected int _CurrentType;
    /// <summary>
    /// Seconds left before the next idle animation; Update counts it down.
    /// </summary>
    protected float _CurrentAnimTimer;

    // Zoom in/out animation
    protected static readonly Vector3 TOUCHED_SCALE = new Vector3(SCALE_SELECTED_COLOR, SCALE_SELECTED_COLOR, 1.0f);
    protected static readonly Vector3 NORMAL_SCALE = new Vector3(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Target scale when a press is released.
    /// </summary>
    protected static readonly Vector3 UNTOUCHED_SCALE = Vector3.one;

    protected static readonly Tweener.TweenDelegate SHOW_EASING = Easing.CircEaseInOut;
    protected static readonly Tweener.TweenDelegate TOUCHED_EASING = Easing.QuadEaseOut;
    protected static readonly Tweener.TweenDelegate UNTOUCHED_EASING = Easing.ElasticEaseOut;
    protected const float TOUCHED_TIME = 0.1f;
    public float _HoverEnterTime = 0.3f;
    public float _HoverReleaseTime = 1.0f;
    protected const float SHOW_TIME = 0.5f;
    protected const float UNTOUCHED_TIME = 0.7f;
    /// <summary>
    /// _TouchTween scales the bottom pivot on press and release; _ActiveAnimTween drives the pop-in
    /// started by AnimActive. Both are created in Awake.
    /// </summary>
    protected Tweener _TouchTween;
    protected Tweener _ActiveAnimTween;

    // Idle animation timing
    protected const int IDLE_ANIM_TIMER_START_MIN = 5;
    protected const int IDLE_ANIM_TIMER_START_MAX = 90;
    protected const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 30;
    protected const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 90;
    /// <summary>
    /// Ranges passed to the int overload of Random.Range, whose upper bound is exclusive, so the
    /// first idle plays after 5 to 89 seconds and later ones every 30 to 89 seconds; subclasses can
    /// override them.
    /// </summary>
    public virtual int idleStartMin { get { return IDLE_ANIM_TIMER_START_MIN; } }
    public virtual int idleStartMax { get { return IDLE_ANIM_TIMER_START_MAX; } }
    public virtual int idleFollowUpMin { get { return IDLE_ANIM_TIMER_FOLLOWUP_MIN; } }
    public virtual int idleFollowUpMax { get { return IDLE_ANIM_TIMER_FOLLOWUP_MAX; } }

    // Shake animation timing
    private const int SHAKE_INTERVAL = 5;
    /// <summary>
    /// Height of the chain hop in local units: jump progression from 0 to 1 times this lifts the
    /// tile up to 10 units above its grid position.
    /// </summary>
    private const float SHAKE_AMOUNT = 10.0f;
    /// <summary>
    /// Gates the chain hop; _JumpTween stays null until the hop starts, and _JumpUp records which
    /// leg of the hop is playing.
    /// </summary>
    protected bool _ShakeAllowed = true;
    protected Vector2 _ShakePos;
    protected float _ShakeCounter;
    protected Tweener _JumpTween;
    protected bool _JumpUp;

    /// <summary>
    /// Also locks the current animation while rotation is on; Update reads the backing field each
    /// frame to toggle tweenRotation.
    /// </summary>
    public bool Rotate
    {
        get { return rotate; }
        set
        {
            rotate = value;
            if(currentAnim != null)
            {
                currentAnim.Locked = value;
            }
        }
    }
    /// <summary>
    /// Turning the hop off snaps the center pivot back to the tile's grid position, so the graphic
    /// is not left stranded mid-hop.
    /// </summary>
    public bool shakeAllowed
    {
        get { return _ShakeAllowed; }
        set
        {
            if(!value && _Tile != null)
            {
                _CenterPivot.localPosition = _Tile.getCorrectGraphicsPos();
            }
            _ShakeAllowed = value;
        }
    }
    /// <summary>
    /// This object's own transform, assigned in Awake; the hop position and the chain or normal
    /// scale are applied here.
    /// </summary>
    protected Transform _CenterPivot;
    
    /// <summary>
    /// Prefab for the multiplier badge; specialIcon is its live instance, parented to the grid
    /// holder rather than the tile, which is why UpdateSpecialIcon recomputes its position on every
    /// call. currentFactor is compared with the worth there, and 0 counts as no factor yet.
    /// </summary>
    public GameObject _SuperIconPrefab;
    protected GameObject chorusGlow;
    public GameObject specialIcon;
    public int currentFactor;

    // Explosion colors
    protected static Color EXPLOSION_COLOR_WHITE = new Color(221.0f / 255.0f, 221.0f / 255.0f, 221.0f / 255.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_BLUE = new Color(133.0f / 255.0f, 158.0f / 255.0f, 1.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_YELLOW = new Color(1.0f, 211.0f / 255.0f, 43.0f / 255.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_RED = new Color(1.0f, 11.0f / 255.0f, 98.0f / 255.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_GREEN = new Color(204.0f / 255.0f, 134.0f / 255.0f, 1.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_PURPLE = new Color(204.0f / 255.0f, 134.0f / 255.0f, 1.0f, 0.5f);
    protected static Color EXPLOSION_COLOR_ORANGE = new Color(238.0f / 255.0f, 1.1013514f, 4.939394f, 0.5f);

    /// <summary>
    /// Set by initGraphics; updateGraphics returns early until it is true.
    /// </summary>
    protected bool initialized;

    private bool rotate;

    /// <summary>
    /// Cached by TheSprite on its first lookup.
    /// </summary>
    private UISprite theSprite;

    public TileAnimBase currentAnim { get { return _CurrentAnim; } }

    /// <summary>
    /// Sets up pivots and tweens. initGraphics runs before the tweens exist, which works because
    /// updateGraphics never touches them.
    /// </summary>
    protected virtual void Awake()
    {
        _CenterPivot = transform;
        tweenRotation = GetComponent<TweenRotation>();
        initGraphics();
        // Every tile draws its own first delay, so idle animations are staggered across the board
        // instead of starting together.
        _CurrentAnimTimer = UnityEngine.Random.Range(idleStartMin, idleStartMax);
        _TouchTween = new Tweener();
        _ActiveAnimTween = new Tweener();
    }

    public virtual void Death()
    {
    }

    /// <summary>
    /// Shows or hides a pooled glow tinted with ConnectLine's current color and scaled to 1.45;
    /// asking to show it twice does not fetch a second glow. Deliver tiles always lose their glow,
    /// whatever value is passed.
    /// </summary>
    public virtual void ChorusGlowState(bool value)
    {
        if(_Tile.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER)
        {
            if(chorusGlow != null)
            {
                // A released glow is reparented under the pool holder with its transform reset, so
                // the next user of the pooled object starts from a neutral placement.
                GamePlayPool.FlagFreeItem(GamePlayPool.PrefabKey.CHORUS_GLOW, chorusGlow);
                chorusGlow.transform.parent = GameScope.Instance.PoolHolder.transform;
                chorusGlow.transform.localPosition = Vector3.zero;
                chorusGlow.transform.localScale = Vector3.one;
                chorusGlow = null;
            }
            return;
        }
        if(value)
        {
            if(chorusGlow == null)
            {
                // The tint is applied only when the glow is fetched; later changes to
                // ConnectLine.color do not reach a glow that is already shown.
                chorusGlow = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.CHORUS_GLOW);
                UIWidget[] widgets = chorusGlow.GetComponentsInChildren<UIWidget>();
                foreach(var widget in widgets)
                {
                    widget.color = ConnectLine.color;
                }
                chorusGlow.transform.parent = transform;
                chorusGlow.transform.localPosition = Vector3.zero;
                chorusGlow.transform.localScale = Vector3.one * 1.45f;
            }
        }
        else if(chorusGlow != null)
        {
            GamePlayPool.FlagFreeItem(GamePlayPool.PrefabKey.CHORUS_GLOW, chorusGlow);
            chorusGlow.transform.parent = GameScope.Instance.PoolHolder.transform;
            chorusGlow.transform.localPosition = Vector3.zero;
            chorusGlow.transform.localScale = Vector3.one;
            chorusGlow = null;
        }
    }
    
    public void makeSuper()
    {
        _Tile.makeSuper();
    }

    /// <summary>
    /// Puts the animation back into the tile's static state before returning it to the pool under
    /// _CurrentType, so a reused object starts from rest.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if(_CurrentAnim != null)
        {
            _CurrentAnim.changeState(_Tile.GetStaticAnimState());
            GamePlayPool.FlagFreeItem(_CurrentType, _CurrentAnim.gameObject);
        }
    }

    /// <summary>
    /// Both tweens start from the current scale, so a press during a release continues smoothly. A
    /// press eases to 1.15 in 0.1 s; a release springs back to 1 over 0.7 s with elastic easing.
    /// </summary>
    public void setTouched(bool b)
    {
        if(b)
        {
            _TouchTween.easeFromTo(_BottomPivot.localScale, TOUCHED_SCALE, TOUCHED_TIME, TOUCHED_EASING);
        }
        else
        {
            _TouchTween.easeFromTo(_BottomPivot.localScale, UNTOUCHED_SCALE, UNTOUCHED_TIME, UNTOUCHED_EASING);
        }
    }

    /// <summary>
    /// Advances the tweener and copies its progression into the transform's scale; a finished tween
    /// is no longer written, so the last value stays in place.
    /// </summary>
    protected void UpdateTween(Tweener tweener, Transform trans)
    {
        if(tweener != null && tweener.animating)
        {
            tweener.update(true);
            Vector3 prog = tweener.progression;
            Vector3 scale = trans.localScale;
            scale.x = prog.x;
            scale.y = prog.y;
            scale.z = prog.z;
            trans.localScale = scale;
        }
    }

    /// <summary>
    /// Same as UpdateTween, but writes the progression into local position.
    /// </summary>
    protected void UpdateLocalPositionTween(Tweener tweener, Transform trans)
    {
        if(tweener != null && tweener.animating)
        {
            tweener.update(true);
            Vector3 prog = tweener.progression;
            Vector3 localpos = trans.localPosition;
            localpos.x = prog.x;
            localpos.y = prog.y;
            localpos.z = prog.z;
            trans.localPosition = localpos;
        }
    }

    /// <summary>
    /// Order of work each frame: touch scale, then pop-in scale and rotation, then the chain hop,
    /// then the idle countdown.
    /// </summary>
    protected virtual void Update()
    {
        UpdateTween(_TouchTween, _BottomPivot);
        if(_CurrentAnim != null)
        {
            // The pop-in scales the bottom pivot when the animation is parented there (color and
            // critter kinds); otherwise it scales the animation itself (ice and toboggan, which
            // sit on this object).
            UpdateTween(_ActiveAnimTween, _CurrentAnim.transform.parent == _BottomPivot ? _BottomPivot : _CurrentAnim.transform);
            if(tweenRotation != null)
            {
                tweenRotation.enabled = rotate;
                if(!rotate)
                {
                    transform.localRotation = Quaternion.identity;
                }
            }
        }

        // The hop runs only while the tile is in a chain and not under the finger.
        if(_ShakeAllowed && _Tile.InChain && !_Tile.Touched)
        {
            // On the first frame the tween is only created; movement starts on the next frame.
            if(_JumpTween == null)
            {
                _JumpTween = new Tweener();
                _JumpTween.easeFromTo(Vector3.zero, Vector3.one, 0.25f, Easing.CubicEaseOut);
                _JumpUp = true;
            }
            else
            {
                _JumpTween.update(true);
                Vector2 normalPos = _Tile.getCorrectGraphicsPos();
                Vector3 localPos = _CenterPivot.localPosition;
                localPos.x = normalPos.x;
                // y is the grid y plus progression times 10, and x is reset to the grid x each
                // frame, so the tile moves only vertically.
                localPos.y = _JumpTween.progression.x * SHAKE_AMOUNT + normalPos.y;
                _CenterPivot.localPosition = localPos;

                // When a 0.25 s leg ends, the direction is reversed, which gives a continuous
                // up-and-down cycle.
                if(!_JumpTween.animating)
                {
                    if(_JumpUp)
                    {
                        _JumpTween.easeFromTo(Vector3.one, Vector3.zero, 0.25f, Easing.CubicEaseOut);
                    }
                    else
                    {
                        _JumpTween.easeFromTo(Vector3.zero, Vector3.one, 0.25f, Easing.CubicEaseOut);
                    }
                    _JumpUp = !_JumpUp;
                }

                // The target x scale grows from 0.7 at rest to 0.9 at the top of the hop while y
                // stays at 0.7; lerping by 0.2 each frame eases the center pivot toward that
                // target instead of jumping to it.
                float newScale = UNTOUCHED_TIME + _JumpTween.progression.x * 0.2f;
                setScaleCenterPivot(Vector3.Lerp(_CenterPivot.localScale, new Vector3(newScale, UNTOUCHED_TIME, 1.0f), 0.2f));
            }
        }

        // The idle countdown pauses after a win, while the tile is in a chain, and while any
        // chorus effect touches it.
        if(_CurrentAnim != null && !GameScoreManager.gameWon && !_Tile.InChain && _Tile.affectedByChorusAmount == 0)
        {
            // Idle animation
            _CurrentAnimTimer -= Time.deltaTime;
            if(_CurrentAnimTimer < 0)
            {
                _CurrentAnim.changeState(_Tile.getIdleAnimState());
                _CurrentAnimTimer = UnityEngine.Random.Range(idleFollowUpMin, idleFollowUpMax);
            }
        }
    }

    /// <summary>
    /// Marks the graphics as ready; if no tile is assigned yet, nothing is drawn until
    /// updateGraphics is called later.
    /// </summary>
    protected virtual void initGraphics()
    {
        initialized = true;
        if(_Tile != null)
        {
            updateGraphics();
        }
    }

    /// <summary>
    /// Reduces the key to a pool key, keeps the current animation if it already matches, and
    /// otherwise fetches the matching pooled animation and releases the old one.
    /// </summary>
    protected virtual void setCurrentAnimByMask(int key)
    {
        if((key & TileBase.SPECIAL_BITS_ICE) != 0)
        {
            // An ice key keeps only the ice bit and the color bits, so every ice variant of one
            // color maps to the same key.
            key = TileBase.SPECIAL_BITS_ICE | (key & TileBase.COLOR_ALL);
        }
        // The flea bit never changes which animation is chosen.
        key &= ~TileBase.SPECIAL_BITS_FLEA;

        // This skips the pool round trip when updateGraphics runs again on an unchanged tile.
        if(_CurrentType.Equals(key) && _CurrentAnim != null && _CurrentAnim.gameObject != null)
        {
            return;
        }

        TileAnimBase newAnim = null;

        // Each branch tests for one exact key value, not for bits within the key.
        if(key == TileBase.COLOR_BITS_YELLOW)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "yellow", OFFSET_YELLOW);
        }
        else if(key == TileBase.COLOR_BITS_GREEN)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "green", OFFSET_GREEN);
        }
        else if(key == TileBase.COLOR_BITS_RED)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "red", OFFSET_RED);
        }
        else if(key == TileBase.COLOR_BITS_PURPLE)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "purple", OFFSET_PURPLE);
        }
        else if(key == TileBase.COLOR_BITS_BLUE)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "blue", OFFSET_BLUE);
        }
        else if(key == TileBase.SPECIAL_BITS_HAPPEE)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "happiee", OFFSET_SPECIAL_HAPPEE);
        }
        else if(key == TileBase.SPECIAL_BITS_DELIVER)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "deliver", OFFSET_SPECIAL_DELIVER);
        }
        else if(key == TileBase.SPECIAL_BITS_GRUMPEE)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "grumpee", OFFSET_SPECIAL_GRUMPEE);
        }
        else if(key == TileBase.SPECIAL_BITS_BUBBLE_GRUMPEE)
        {
            newAnim = instantiateToParent(key, _BottomPivot.gameObject, "bubblegrumpee", OFFSET_SPECIAL_B_GRUMP);
        }
        else if(key == TileBase.SPECIAL_BITS_ICE)
        {
            // Ice and toboggan go on this object at zero offset, so the bottom pivot's touch
            // scaling and setRot do not affect them.
            newAnim = instantiateToParent(key, gameObject, "ice", Vector3.zero);
        }
        else if(key == TileBase.SPECIAL_BITS_TOBOGGAN)
        {
            newAnim = instantiateToParent(key, gameObject, "toboggan", Vector3.zero);
        }
        else
        {
            Debug.LogError("key " + key + " not Found.");
        }
        // The old animation is released here, after the new one is fetched;
        // ReturnCurrentAnimToPool reads _CurrentType, so that field must still hold the old key at
        // this point.
        ReturnCurrentAnimToPool();
        _CurrentAnim = newAnim;
        _CurrentAnim.CurrentType = key;
        _CurrentType = key;
    }

    /// <summary>
    /// An ice animation that is not being revived is handed to DestroyIce and stays current. Any
    /// other animation is deactivated, flagged free under _CurrentType, moved under the pool holder
    /// only if the pool accepted it, and cleared.
    /// </summary>
    public virtual void ReturnCurrentAnimToPool(bool revive = false)
    {
        if(_CurrentAnim != null)
        {
            if(!revive && _CurrentAnim.AnimPrefix.Equals("ice"))
            {
                if(currentAnim as IceTileAnim != null)
                {
                    (currentAnim as IceTileAnim).DestroyIce(_Tile);
                }
            }
            else
            {
                _CurrentAnim.gameObject.SetActive(false);
                if(GamePlayPool.FlagFreeItem(_CurrentType, _CurrentAnim.gameObject))
                {
                    _CurrentAnim.transform.parent = GameScope.Instance.PoolHolder.transform;
                }
                _CurrentAnim = null;
            }
        }
    }

    /// <summary>
    /// Takes a pooled object, parents it with zero rotation at the given offset, and leaves it
    /// inactive; updateGraphics or AnimActive switches it on later.
    /// </summary>
    protected virtual TileAnimBase instantiateToParent(int key, GameObject parent, string prefix, Vector3 offset)
    {
        var newGo = GamePlayPool.GetFreeItem(key);
        newGo.transform.parent = parent.transform;
        newGo.transform.localRotation = Quaternion.identity;
        newGo.SetActive(true);
        var pos = newGo.transform.localPosition;
        pos.x = offset.x;
        pos.y = offset.y;
        pos.z = offset.z;
        newGo.transform.localPosition = pos;
        newGo.SetActive(false);

        var newTileAnim = newGo.GetComponent<TileAnimBase>();
        // ReturnCurrentAnimToPool checks this prefix for "ice".
        newTileAnim.AnimPrefix = prefix;

        return newTileAnim;
    }

    /// <summary>
    /// Write-only. True shrinks the target transform (chosen the same way as in Update) to zero,
    /// activates the animation, and starts a 0.5 s circular-ease pop-in that Update applies; false
    /// only hides the animation.
    /// </summary>
    public virtual bool AnimActive
    {
        set
        {
            if(_CurrentAnim != null)
            {
                if(value)
                {
                    Transform trans = _CurrentAnim.transform.parent == _BottomPivot ? _BottomPivot : _CurrentAnim.transform;
                    trans.localScale = Vector3.zero;
                    _CurrentAnim.gameObject.SetActive(true);
                    _ActiveAnimTween.easeFromTo(Vector3.zero, Vector3.one, SHOW_TIME, SHOW_EASING);
                }
                else
                {
                    _CurrentAnim.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Restores the bottom pivot to 1 (this is skipped while the tile is in a chain) and the center
    /// pivot to the tile's normal scale.
    /// </summary>
    public void reset()
    {
        setScaleBottomPivot(1, 1);
        setScaleCenterPivot(_Tile.GetNormalScale());
    }

    public virtual void setTile(Tile t)
    {
        _Tile = t;
    }

    public Tile getTile()
    {
        return _Tile;
    }

    public virtual void hideAll()
    {
        if(_CurrentAnim != null)
        {
            _CurrentAnim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rotates the bottom pivot by rot degrees about the axis facing the screen; it does nothing if
    /// there is no pivot.
    /// </summary>
    public virtual void setRot(float rot)
    {
        if(_BottomPivot == null || null == _BottomPivot)
        {
            return;
        }
        _BottomPivot.localRotation = Quaternion.AngleAxis(rot, Vector3.back);
    }

    /// <summary>
    /// Does nothing while the tile is in a chain, so the chain scaling stays in force. Writes only
    /// when x or y differs from the current scale, and always sets z to 1.
    /// </summary>
    public virtual void setScaleBottomPivot(float x, float y)
    {
        if(_BottomPivot == null || null == _BottomPivot)
        {
            return;
        }
        var scaleTileGraph = _BottomPivot.localScale;

        if(!_Tile.InChain)
        {
            if(scaleTileGraph.x != x || scaleTileGraph.y != y)
            {
                scaleTileGraph.x = x;
                scaleTileGraph.y = y;
                scaleTileGraph.z = 1;
                _BottomPivot.localScale = scaleTileGraph;
            }
        }
    }

    /// <summary>
    /// Uniform scale on the center pivot, applied only while an animation exists; the Vector3
    /// overload follows the same rule.
    /// </summary>
    public virtual void setScaleCenterPivot(float scale)
    {
        if(_CurrentAnim != null)
        {
            var scaleTileGraph = _CenterPivot.localScale;
            scaleTileGraph.x = scale;
            scaleTileGraph.y = scale;
            scaleTileGraph.z = scale;
            _CenterPivot.localScale = scaleTileGraph;
        }
    }

    public virtual void setScaleCenterPivot(Vector3 scale)
    {
        if(_CurrentAnim != null)
        {
            var scaleTileGraph = _CenterPivot.localScale;
            scaleTileGraph.x = scale.x;
            scaleTileGraph.y = scale.y;
            scaleTileGraph.z = scale.z;
            _CenterPivot.localScale = scaleTileGraph;
        }
    }

    public virtual void enableMatchParticle()
    {

    }

    public virtual void disableMatchParticle()
    {

    }

    /// <summary>
    /// A chain applies the tile's chain scale. Null stops the hop, re-allows it, restores normal
    /// scale, snaps back to the grid unless the tile is dropping, and returns the animation to its
    /// static state.
    /// </summary>
    public virtual void setInChain(Chain chain)
    {
        if(chain != null)
        {
            setScaleCenterPivot(_Tile.getChainScale());
        }
        else
        {
            _JumpTween = null;
            _ShakeAllowed = true;
            setScaleCenterPivot(_Tile.GetNormalScale());
            if(!_Tile.isDropping())
            {
                Vector2 normalPos = _Tile.getCorrectGraphicsPos();
                Vector3 localPos = _CenterPivot.localPosition;
                localPos.x = normalPos.x;
                localPos.y = normalPos.y;
                localPos.z = 0;
                _CenterPivot.localPosition = localPos;
            }
            if(_CurrentAnim != null)
            {
                _CurrentAnim.changeState(_Tile.GetStaticAnimState());
            }
        }
    }

    public virtual void updateGraphics()
    {
        // Skips drawing before initialization or when the tile carries no-graphics special bits.
        if(!initialized || _Tile.specialMatches(TileBase.SPECIAL_MASK_NO_GRAPHICS))
        {
            return;
        }
        int spec = _Tile.getSpecialBits();
        // Overlay specials are stripped before the animation is chosen. If the remaining specials
        // include a main-graphics bit, that special picks the animation; otherwise the color bits
        // do.
        int overlayRemoved = spec & ~TileBase.SPECIAL_MASK_OVERLAY_GRAPHICS;
        if((overlayRemoved & TileBase.SPECIAL_MASK_NO_GRAPHICS) == 0)
        {
            int color = _Tile.getColorBits();
            if((overlayRemoved & TileBase.SPECIAL_MASK_MAIN_GRAPHICS) != 0)
            {
                setCurrentAnimByMask(overlayRemoved);
            }
            else
            {
                setCurrentAnimByMask(color);
            }
            // setColor still receives the full special bits, overlays included, together with the
            // tile's health.
            _CurrentAnim.setColor(color, spec, _Tile.getHealth());
            _CurrentAnim.gameObject.SetActive(true);
            _CurrentAnim.changeState(_Tile.GetStaticAnimState());
        }

        _CurrentAnim.setStaticState(_Tile.GetStaticAnimState());

        // A sleepee tile is switched to its static state at once.
        if(_Tile.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE))
        {
            _CurrentAnim.changeState(_Tile.GetStaticAnimState());
        }
        UpdateSpecialIcon();
    }

    /// <summary>
    /// A badge is shown when the tile's objective worth is above 1 or the tile is super; otherwise
    /// any existing badge is destroyed.
    /// </summary>
    public void UpdateSpecialIcon()
    {
        bool inProgress = false;
        int worth = _Tile.getObjectiveWorthAppearance(ref inProgress);
        bool special = worth > 1 || this._Tile.super;
        // Update graphics
        if(special && _SuperIconPrefab != null)
        {

            // The badge is built only once; while it exists, later calls only update its sprite
            // name and position.
            if(this.specialIcon == null)
            {
                this.specialIcon = GameObject.Instantiate(this._SuperIconPrefab) as GameObject;
                this.specialIcon.transform.parent = GameScope.Instance.GridMinorElementsHolder.transform;
                specialIcon.transform.localScale = Vector3.one;
                bool animate = false;
                GameObject actIcon = null;
                // This is to check whether to animate
                if(currentFactor == 0 || currentFactor != worth)
                {
                    NGUITools.DestroyChildren(specialIcon.transform);
                    if(worth == 4)
                    {
                        actIcon = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.X4);
                        animate = true;
                    }
                    else if(worth == 2 || this._Tile.super)
                    {
                        actIcon = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.X2);
                        animate = inProgress;
                    }
                }
                var myActivePrefab = actIcon.transform;
                myActivePrefab.parent = this.specialIcon.transform;
                myActivePrefab.localPosition = Vector3.zero;
                myActivePrefab.localRotation = Quaternion.identity;
                myActivePrefab.localScale = Vector3.one;
                actIcon.layer = specialIcon.layer;
            }
            // The sprite name comes from the chorus worth: 4 gives "x4", and any other worth gives
            // "x2".
            TheSprite().spriteName = (this._Tile.getChorusWorth() == 4) ? "x4" : "x2";
            // The badge lives under the grid holder, so its position is this tile's local position
            // plus _IconOffset, recomputed on every call.
            var iconPos = this.specialIcon.transform.localPosition;
            iconPos.x = transform.localPosition.x + _IconOffset.x;
            iconPos.y = transform.localPosition.y + _IconOffset.y;
            iconPos.z = transform.localPosition.z + _IconOffset.z;
            this.specialIcon.transform.localPosition = iconPos;
        }
        else if(this.specialIcon != null)
        {
            Destroy(specialIcon);
        }
    }

    private UISprite TheSprite()
    {
        if(this.theSprite == null)
        {
            // Looks up the child path once and caches the sprite for later calls.
            theSprite = this.specialIcon.transform.FindChild("Multiplier2(Clone)").FindChild("Img").GetComponent<UISprite>();
        }       
        return theSprite;
    }

    public void showScore(int score)
    {

    }

    /// <summary>
    /// Maps an exact color or special value to a tint and applies it to the system and to its
    /// direct children; a value with no match leaves the colors unchanged.
    /// </summary>
    private void setParticleColor(ParticleSystem pinst, int spec)
    {
        if(TileBase.COLOR_BITS_BLUE == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_BLUE;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_BLUE);
        }
        else if(TileBase.COLOR_BITS_YELLOW == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_YELLOW;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_YELLOW);
        }
        else if(TileBase.COLOR_BITS_GREEN == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_GREEN;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_GREEN);
        }
        else if(TileBase.COLOR_BITS_RED == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_RED;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_RED);
        }
        else if(TileBase.COLOR_BITS_PURPLE == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_PURPLE;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_PURPLE);
        }
        else if (TileBase.SPECIAL_BITS_HAPPEE == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_ORANGE;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_ORANGE);
        }
        else if(spec == 0 || TileBase.SPECIAL_BITS_GRUMPEE == spec || TileBase.SPECIAL_BITS_TOBOGGAN == spec || TileBase.SPECIAL_BITS_DELIVER == spec)
        {
            pinst.startColor = EXPLOSION_COLOR_WHITE;
            setChildrenColor(pinst.transform, EXPLOSION_COLOR_WHITE);
        }
    }

    private void setChildrenColor(Transform pTransform, Color finalColor)
    {
        // Covers direct children only, and expects each one to carry a ParticleSystem.
        for(int childID = pTransform.childCount - 1; childID >= 0; childID--)
        {
            pTransform.GetChild(childID).GetComponent<ParticleSystem>().startColor = finalColor;
        }
    }
}

/// <summary>
/// Component whose only member is a public TileGraphics reference.
/// </summary>
public class TileGraphicsHolder : MonoBehaviour
{

    public TileGraphics _TileGraphics;
}
