/*
 * Builds and drives the visuals for a BossTile. setTile loads the entry's prefab from Resources,
 * parents it under the bottom pivot and attaches a BossTileAnim. Update then runs the animation
 * tween, swaps the idle animation on a random timer and moves the optional smoke object. Assigning
 * Smoke starts its rise from far below, and Death starts its return. Pooling and graphic position
 * updates are no-ops here.
 */
using System;
using com.valnoza.config;
using UnityEngine;

public class BossTileGraphics : TileGraphics {
    private const float SMOKE_SHOW_ANIM_TIME = 5f;
    private const float SMOKE_HIDE_ANIM_TIME = 2f;
    private const int IDLE_ANIM_TIMER_START_MIN = 5;
    private const int IDLE_ANIM_TIMER_START_MAX = 20;
    private const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 10;
    private const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 20;

    /// <summary>
    /// Parking spot far below the boss; the show and hide tweens run between this point and the
    /// local origin.
    /// </summary>
    static Vector3 SmokeHiddenPosition = Vector3.down * 500;

    public override int idleStartMin { get {return IDLE_ANIM_TIMER_START_MIN; } }
    public override int idleStartMax { get {return IDLE_ANIM_TIMER_START_MAX; } }
    public override int idleFollowUpMin { get {return IDLE_ANIM_TIMER_FOLLOWUP_MIN; } }
    public override int idleFollowUpMax { get {return IDLE_ANIM_TIMER_FOLLOWUP_MAX; } }

    GameObject smoke;
    public GameObject Smoke {
        get { return smoke; }
        set {
            smoke = value;
            // The setter parks the smoke below and starts a 5 second tween up to its local origin,
            // so assigning it is what shows the smoke.
            smoke.transform.localPosition = SmokeHiddenPosition;
            smokeTween = new Tweener();
            smokeTween.easeFromTo(
                SmokeHiddenPosition,
                Vector3.zero,
                SMOKE_SHOW_ANIM_TIME,
                SHOW_EASING
            );
        }
    }
    Tweener smokeTween;

    public BossTileGraphics() {
    }

    public override void setTile(Tile t) {
        _Tile = t;
        BossTile bossTile = (BossTile)t;

        GameObject boss = Resources.Load<GameObject>(bossTile.getEntry().Prefab);
        GameObject go = UnityEngine.Object.Instantiate(boss);

        go.transform.parent = _BottomPivot.transform;

        // The graphics, the pivot and the model are all zeroed so the model sits exactly at the
        // tile's origin.
        transform.localPosition = Vector3.zero;
        _BottomPivot.transform.localPosition = Vector3.zero;
        go.transform.localPosition = Vector3.zero;

        go.name = bossTile.getEntry().Prefab;

        _CurrentAnim = go.AddComponent<BossTileAnim>();
        _CurrentAnim.init();
        // Idle is set first, then the tile's static state; the second call decides the visible
        // state.
        _CurrentAnim.changeState("Idle");

        _CurrentAnim.changeState(t.GetStaticAnimState());
    }

    public override void Death() {
        // Death only starts the 2 second hide tween; Update applies it, and only while a smoke
        // object is set.
        smokeTween = new Tweener();
        smokeTween.easeFromTo(
            Vector3.zero,
            SmokeHiddenPosition,
            SMOKE_HIDE_ANIM_TIME,
            SHOW_EASING
        );
    }

    public override void updateGraphics() {
    }

    public override void ReturnCurrentAnimToPool(bool revive = false) { }

    protected override void Update() {
        if (_CurrentAnim != null) {
            UpdateTween(
                _ActiveAnimTween,
                _CurrentAnim.transform.parent == _BottomPivot ? _BottomPivot : _CurrentAnim.transform
            );
            _CurrentAnimTimer -= Time.deltaTime;
            // When the timer runs out, the tile picks the next state from its health, and idle
            // states also send the boss idle audio trigger. The next wait is 10 to 19 seconds,
            // since integer Range excludes its maximum.
            if (_CurrentAnimTimer < 0f) {
                string state = _Tile.getIdleAnimState();
                if(state == "Idle" || state == "Idle2") {
                    AudioManager.sendBossTrigger("idle");
                }
                _CurrentAnim.changeState(state);
                _CurrentAnimTimer = UnityEngine.Random.Range(IDLE_ANIM_TIMER_FOLLOWUP_MIN, IDLE_ANIM_TIMER_FOLLOWUP_MAX);
            }
        }

        if (smoke != null && smokeTween != null) {
            UpdateLocalPositionTween(smokeTween, smoke.transform);
            if (!smokeTween.animating) {
                // Dropping the finished tween stops further smoke position writes until the next
                // show or hide.
                smokeTween = null;
            }
        }
    }

    public override void setInChain(Chain chain) {
        if (chain == null && !((BossTile)_Tile).damagedThisRound && _CurrentAnim != null) {
        }
    }
}
