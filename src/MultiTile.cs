/*
 * Base for tiles that span several grid cells and carry health, such as a boss. It stores width,
 * height, health and a collider offset that moves positions from the anchor cell's centre to the
 * block's centre. Collect checks health, calls the three-argument reduceHealth that subclasses
 * override, and plays the defeat sequence once health reaches zero. SetInChain and the
 * damaged-this-round flag link chain membership to the graphics.
 */
using System;
using com.valnoza.config.generated;
using UnityEngine;

public class MultiTile : Tile 
{
	protected int _Health;
	protected int _MaxHealth;
	protected int _W;
	protected int _H;
	protected bool _DamagedThisRound;
	/// <summary>
	/// Added to each cell-centre position so that lines and graphics aim at the middle of the W×H
	/// block rather than at its anchor cell.
	/// </summary>
	protected Vector2 _ColliderCenterOffset;

	public bool damagedThisRound {
		get { return _DamagedThisRound; }
	}

	public override  int getW() { 
		return _W;
	}

	public override float GetNormalScale(){
		return 1;
	}

	public override  int getH() { 
		return _H;
	}

	public virtual bool useAbilities() {
		return false;
	}

	public virtual bool willAttackNextTurn() {
		return false;
	}

	/// <summary>
	/// ORs together the bits of each comma-separated, trimmed colour id. For example, ids with bits
	/// 1 and 4 give 5.
	/// </summary>
	public static int getMultiColorBitsFromEntryString(string e){
		int bits = 0;
		string[] colors = e.Split(',');
		var tcmgr = Config.Instance.TileColorsManager;
		for (int i = 0; i < colors.Length; ++i )
			bits |= tcmgr.FindById(colors[i].Trim()).Bits;
		return bits;
	}

	public override void SetInChain(Chain chain) {
		// The flag survives leaving a chain and is cleared only when the tile joins a new one.
		if(_DamagedThisRound && chain != null)
		_DamagedThisRound = false;
		
		_MyChain = chain;
		_Graphics.setInChain(chain);
	}

	public override int getHealth() { 
		return _Health;
	}

	public int getPredictiveHealth(){
		int realHealth = _Health;
		
		
		if (GameManager.instance != null) {
			GameConnect game = GameManager.instance.game;
			// The game's predicted damage is subtracted only while the game reports that predicted
			// health should be shown. With no GameManager, the stored health is returned.
			if (game.showPredictedHealth()){
				realHealth -= game._PredictDamage;
			}
		}

		return realHealth;
	}
	
	public override Vector2 getLinePos() {
		return new Vector2((_PosX + 0.5f) * TILE_GRAPHIC_WIDTH, (_PosY + 0.5f) * TILE_GRAPHIC_HEIGHT) + _ColliderCenterOffset;
	}

	public override  void markDropStartPos(int startX, int startY, int gridHeight) { 
	}
	

	public virtual void Collect(TileBase.CollectType collectType, Chain chain, float delay, int amount) {
		if(_Health > 0) {
			ResetToStatic();
			// In this class the three-argument reduceHealth does nothing, so health only falls
			// when a subclass overrides it.
			reduceHealth(chain, collectType, amount);
			if (_Health <= 0) {
				AudioManager.sendBossTrigger("defeat");
				setAnimState(AnimState.ANIM_EXPLODE, delay);
			}
		}
	}

	public virtual string getColorsString() {
		return string.Empty;
	}

    public override void setHighlightAnimState() { 
    }
	
	public Vector2 getGraphicsWorldPos(){
		return _Graphics.transform.position;
	}
	
	public override Vector2 getGraphicsPos(float x, float y) { 
		return new Vector2((x + 0.5f) * TILE_GRAPHIC_WIDTH, (y + 0.5f) * TILE_GRAPHIC_HEIGHT) + _ColliderCenterOffset;
	}

	public override Vector3 getGraphicsPos3(float x, float y) { 
		return new Vector3((x + 0.5f) * TILE_GRAPHIC_WIDTH, (y + 0.5f) * TILE_GRAPHIC_HEIGHT, 0) + (Vector3)_ColliderCenterOffset;
	}

	public int getMaxHealth() {
		return _MaxHealth;
	}

	public override int getHealthPrc() {
		// Integer percentage that truncates, so 7 of 20 gives 35. _MaxHealth must be non-zero.
		return _Health*100 / _MaxHealth;
	}

	public override void reduceHealth(Chain chain, TileBase.CollectType type){
		reduceHealth(chain, type, 1);
	}
	
	public virtual void reduceHealth(Chain chain, TileBase.CollectType type, int amount){
		// Nothing 
	}
	
	public void addHealth(int amount){
		_Health += amount;
	}
	
	public void reduceHealth(int amount){
		_Health -= amount;
	}

    public override void HighlightGonnaExplode(bool gonnaExplode) {
		// Nothing
	}
}
