/*
 * Animates one pooled collected tile or grid-cell background as it leaves the board, using one of
 * two movement modes. When neither bossMode nor failedCollect is set, a Tweener eases the object
 * toward a point or a Transform over COLLECT_DURATION, and Update copies its progress into
 * localPosition. Otherwise Update moves it at a constant speed until it nears bossPos or leaves
 * the UI camera's view. setTileType or setBGType must run before animateFromTo or attackBoss,
 * because they set failedCollect, which decides whether the launch uses the random falling speed.
 * Each finished flight calls resetMe, which parks the object and hands it back to its pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectTileAnimator : MonoBehaviour, IPooleable {
	public const float COLLECT_DURATION = .7f;

	/// <summary>
	/// Shared by every instance; the first Awake creates it and resetAll empties it.
	/// </summary>
	static List<CollectTileAnimator> AnimatingBossAttackers;

	Tweener tweener;
	Vector3 gravity = Vector3.down * 1200;

	TileGraphics tileGraphic;
	GridCellBGGraphic bgGraphic;

	Pool<CollectTileAnimator> pool;

	Vector3 bossPos;
	Vector3 speed;
	bool failedCollect;
	bool bossMode;
	bool alreadyHitBoss;
	int layer;
	Transform target;
	GameObject flyingNote;
	Tile tile;

	private MultiTile boss { get { return GameManager.instance.game.bossTile; } }

	public bool BossMode {
		get {
			return bossMode;
		}
	}

	public bool AlreadyHitBoss {
		get {
			return alreadyHitBoss;
		}
	}

	/// <summary>
	/// Calls resetMe on each listed animator, then clears the list; the list exists only after some
	/// instance has run Awake.
	/// </summary>
	public static void resetAll() {
		foreach (CollectTileAnimator cta in AnimatingBossAttackers) {
			cta.resetMe();
		}
		AnimatingBossAttackers.Clear();
	}

	void Awake() {
		if (AnimatingBossAttackers == null) {
			AnimatingBossAttackers = new List<CollectTileAnimator>();
		}
		this.transform.localPosition = Vector3.zero;
		tweener = new Tweener();
	}

	void Update() {
		// While the tutorial pauses the game, the animator keeps both its position and its state.
		if (TutorialManager.pauseGame(0)) {
			return;
		}
		
		if (!bossMode && !failedCollect) {
			if (tweener != null && tweener.animating) {
				tweener.update();
				this.transform.localPosition = tweener.progression;
			} else {
				this.gameObject.SetActive(false);
				resetMe();
			}
		} else {
			// A zero bossPos means no boss target is set, so only leaving the screen ends the flight.
			this.transform.localPosition += speed * Time.deltaTime;
			if (bossPos != Vector3.zero) {
				Vector3 diff = this.transform.localPosition - bossPos;
				// 46720 is compared with the squared distance, so no square root is taken; while
				// the boss is missing or has no health left, only leaving the screen ends the
				// flight.
				if ((boss != null && boss.getHealth() > 0 && diff.sqrMagnitude < 46720f) || (outOfScreen())) {
					resetMe();
				}
			} else if (outOfScreen()) {
				resetMe();
			}
		}
	}

	public void resetMe() {
		
		gameObject.SetActive(false);
		// Parks the object far to the left of the view before handing it back to the pool.
		transform.localPosition = Vector3.left * 2000;
		target = null;
		bossMode = false;
		bossPos = Vector3.zero;
		alreadyHitBoss = false;
		failedCollect = false;

		if (pool != null) {
			pool.FlagFreeItem(this);
		}
	}

	public void animateFromTo(Vector3 from, Vector3 to) {
		target = null;
		bossMode = false;

		tweener = new Tweener();
		tweener.easeFromTo(from, to, COLLECT_DURATION, Easing.QuadEaseOut, AnimationEnd);
		gameObject.SetActive(true);
		// A failed collect still builds the tween, but Update then ignores it and moves the object
		// at the falling speed instead.
		if (failedCollect) {
			setFailSpeed();
		}
	}

	private void AnimationEnd() {
	}

	public void animateFromTo(Vector3 from, Transform target ) {
		this.target = target;
		bossMode = false;
		tweener = new Tweener();

		// The world position is scaled by ScreenSizer.DEV_RESOLUTION_HH to give the end point the
		// tween writes into localPosition.
		Vector3 to = target.position * ScreenSizer.DEV_RESOLUTION_HH;
		tweener.easeFromTo(from, to, COLLECT_DURATION, Easing.QuadEaseOut, AnimationEnd);
		this.gameObject.SetActive(true);
		if (failedCollect) {
			setFailSpeed();
		}
	}

	private void setFailSpeed() {
		speed = Vector3.down * 700;
		// Random.Range with int arguments excludes the upper bound, so the sideways speed is a
		// whole number from -400 to 399.
		speed.x = Random.Range(-400, 400);
	}
		
	public void dropInBubble() {
		this.target = null;
		bossMode = true;
		this.gameObject.SetActive(true);
		failedCollect = true;
		setFailSpeed();
	}

	public void attackBoss(Vector3 from, Vector3 to, MultiTile bossTile) {
		this.target = null;
		alreadyHitBoss = false;
		bossMode = true;
		bossPos = to;
		if (!failedCollect) {
			// Doubling the offset makes the flight last half a second: going from (0,0) to
			// (300,200) gives a speed of (600,400) per second.
			speed = (to - from) * 2;
		} else {
			setFailSpeed();
		}
		this.gameObject.SetActive(true);

		// The boss takes damage at launch, not on arrival, and damageBoss takes this animator off
		// the list again.
		AnimatingBossAttackers.Add(this);
		damageBoss();
	}

	public void adjustScreenOrientation() {
		// Restarts the tween from its original start toward the target's current position, with
		// the full duration again; only tween flights that track a Transform are affected.
		if (!bossMode && tweener != null && target) {
			Vector3 to = target.position * ScreenSizer.DEV_RESOLUTION_HH;
			tweener.easeFromTo(tweener.from, to, COLLECT_DURATION, Easing.QuadEaseOut, AnimationEnd);
		}
	}

	public void SetPool(object pool) {
		this.pool = (Pool<CollectTileAnimator>)pool;
	}

	public void SetTileGraphic(TileGraphics tg) {
		tg.transform.parent = transform;
		tileGraphic = tg;
	}

	public void SetBGGraphic(GridCellBGGraphic bg) {
		bg.transform.parent = transform;
		bgGraphic = bg;
	}

	public void SetFlyingNote(GameObject flyingNote) {
		flyingNote.transform.parent = transform;
		flyingNote.transform.localScale = Vector3.one;
		flyingNote.transform.localPosition = Vector3.zero;
		this.flyingNote = flyingNote;
	}

	public void setBGType(GridCellBG bg, TileBase.CollectType cType) {
		failedCollect = cType == TileBase.CollectType.BUBBLE;
		bgGraphic.gameObject.SetActive(true);
		bgGraphic.setType(bg.type);
		bgGraphic.CollectedView();
		flyingNote.SetActive(false);
	}

	public void setTileType(Tile t, TileBase.CollectType cType) {
		this.tile = t;
		// Flea tiles and bubble collects count as failed, so they fall instead of flying to their
		// target.
		failedCollect = (t.specialMatches(TileBase.SPECIAL_BITS_FLEA) || cType == TileBase.CollectType.BUBBLE);
		bgGraphic.gameObject.SetActive(false);
		Color c = Color.white;
		// When the colour bits have no entry, the note keeps its current tint.
		if ( GameModeAssets.get().NumColors.TryGetValue(t.getColorBits(), out c) ) {
			
			foreach(NguiFix fix in flyingNote.GetComponentsInChildren<NguiFix>()) {
				fix.col = c;
			}
		}



		flyingNote.SetActive(true);
	}

	public bool animating {
		get {
			// Falling and boss flights count as animating until they leave the screen; tween
			// flights count until the tween ends.
			if(bossMode || failedCollect){
				return !outOfScreen();
			}else{
				return tweener.animating;
			}
		}
	}

	bool outOfScreen() {
		// NGUI gives the corners as bottom-left, top-left, top-right and bottom-right, so corner 0
		// is the origin and corner 2 minus corner 0 is the size; xMax and yMax hold the width and
		// height.
		Vector3[] corners = NGUITools.GetWorldCorners(GlobalScope.UICamera.GetComponent<Camera>());
		float xMin =  corners[0].x;
		float yMin = corners[0].y;
		float xMax = corners[2].x - corners[0].x;
		float yMax = corners[2].y - corners[0].y;
		Rect ssRect = new Rect(xMin, yMin, xMax, yMax);
		Vector2 thisV2 = new Vector2(transform.position.x, transform.position.y);
		return !ssRect.Contains(thisV2);
	}

	public void damageBoss() {
		alreadyHitBoss = true;
		// Needs the tile from setTileType, because the boss is credited with that tile's objective
		// worth.
		boss.Collect(TileBase.CollectType.MONSTER_BOSS_HIT, null, 0, tile.getObjectiveWorth());
		AnimatingBossAttackers.Remove(this);
	}
}
