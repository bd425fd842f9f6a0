/*
 * Graphics for the boss tile. setTile takes a pooled boss object, mounts it under the bottom pivot
 * and attaches the boss animator. Update runs the active tween and fires an idle animation on a
 * repeating random timer. setInChain returns the boss to its static pose only after it leaves a
 * chain undamaged.
 */
using System;
using UnityEngine;

public class SuperGrumpyTileGraphics : TileGraphics {
	private const float GLOW_BASE_SCALE = 1.8f;
	private const float GLOW_GROW_T = 0.3f;
	private const float GLOW_GROW_PULSE = 0.4f;
	private const float GLOW_GROW_MAX = 0.07f;

	private const float _COLLIDER_SCALE = 0.8f;
	private const int IDLE_ANIM_TIMER_START_MIN = 5; // seconds
	private const int IDLE_ANIM_TIMER_START_MAX = 20;
	private const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 10;
	private const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 20;

	[HideInInspector]
	public GameObject _BossPrefab;

    public override int idleStartMin { get { return IDLE_ANIM_TIMER_START_MIN; } }
	public override int idleStartMax { get { return IDLE_ANIM_TIMER_START_MAX; } }
	public override int idleFollowUpMin { get { return IDLE_ANIM_TIMER_FOLLOWUP_MIN; } }
	public override int idleFollowUpMax { get { return IDLE_ANIM_TIMER_FOLLOWUP_MAX; } }
	
	private bool _WasInChain;
	
	public override void setTile(Tile t) {
		
		_Tile = t;
		// Throws InvalidCastException unless the tile is a SuperGrumpyTile.
		SuperGrumpyTile sgt = (SuperGrumpyTile)t;
		
		_BossPrefab = GamePlayPool.GetFreeItem(Tile.SPECIAL_BITS_SUPER_GRUMPY);
		_BossPrefab.transform.parent = _BottomPivot.transform;
		_BossPrefab.transform.localPosition = Vector3.zero;
		
		_BottomPivot.transform.localPosition = Vector3.zero; 
		
		_BossPrefab.name = sgt.getEntry().Prefab;

		_CurrentAnim = _BossPrefab.AddComponent<SuperGrumpyTileAnim>();
		_CurrentAnim.init();
		// Idle is set first and then at once replaced by the tile's static state.
		_CurrentAnim.changeState("Idle");
		
		_CurrentAnim.changeState(t.GetStaticAnimState());
	}

    public override void updateGraphics() {
		// empty
	}

	public override void ReturnCurrentAnimToPool(bool revive = false) {
		// empty
	}

	protected override void Update() {
		if(_CurrentAnim != null) {
			UpdateTween(_ActiveAnimTween, _CurrentAnim.transform.parent == _BottomPivot ? _BottomPivot : _CurrentAnim.transform);
			
			_CurrentAnimTimer -= Time.deltaTime;
			if(_CurrentAnimTimer < 0) {
				_CurrentAnim.changeState("Idle");
				// Unity's integer Random.Range excludes the max, so follow-up idles come every 10
				// to 19 seconds.
				_CurrentAnimTimer = UnityEngine.Random.Range(IDLE_ANIM_TIMER_FOLLOWUP_MIN, IDLE_ANIM_TIMER_FOLLOWUP_MAX);
			}
		}
		
	}
	
	public override void setInChain(Chain chain) {
		// A damaged boss keeps its damage animation, because the tile clears damagedThisRound only
		// when it joins a chain.
		if(chain == null && ! ((SuperGrumpyTile)_Tile).damagedThisRound && _CurrentAnim != null)
			_CurrentAnim.changeState(_Tile.GetStaticAnimState());
	}
}
