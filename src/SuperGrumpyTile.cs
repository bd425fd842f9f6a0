/*
 * Boss tile built from a GrumpyBattleEntry, which sets its size, hits required and colours. init
 * places it on the grid and must run after construction, since it sets health, colour bits and the
 * graphics. Damage arrives through Collect or reduceHealth, which play the damage animation and
 * sound and count chorus hits separately. On defeat they report the objective and reset the
 * background tiles. HighlightGonnaExplode builds up the pending chorus amount that both prediction
 * and chorus damage read.
 */
using UnityEngine;

public class SuperGrumpyTile : MultiTile {
	
    public const float Scale = 1.0f;
	protected com.valnoza.config.generated.GrumpyBattleEntry _GrumpyEntry;

    const int COLLECTED = 0;
    const int REQUIRED = 1;

    public SuperGrumpyTile(com.valnoza.config.generated.GrumpyBattleEntry be, TileGraphics prefab) 
    {
        _GrumpyEntry = be;
        _W = be.Width;
        _H = be.Height;
        _Graphics = prefab;
		// Half the extra span on each axis, so a 3×2 boss shifts by one tile width and half a tile
		// height.
		_ColliderCenterOffset = new Vector2((_W -1) * TILE_GRAPHIC_WIDTH / 2f, (_H-1) * TILE_GRAPHIC_HEIGHT / 2f);
    }
  
	public com.valnoza.config.generated.GrumpyBattleEntry getEntry(){
		return _GrumpyEntry;
	}

	protected override void setGraphicsPos() {
		_Graphics.transform.localPosition = getCorrectGraphicsPos();
	}

	public void init(int x, int y) {
		// setTile comes before base.init, so the graphics obtain the boss object and animator
		// before the tile is positioned.
		revive();
        _Graphics.setTile(this);
		base.init(x, y, 0, SPECIAL_BITS_SUPER_GRUMPY, null);
		_Area = new Rect(x, y, _W, _H);
		// Max and current health both start at RequiredToKill, which getHealthPrc also divides by.
		_MaxHealth = _Health = _GrumpyEntry.RequiredToKill;
		_ColorBits = getMultiColorBitsFromEntryString(_GrumpyEntry.TileColors);
		
		setColliderStatus();
		setNonDropping();
		setGraphicsPos();
		_TileDirty = true;
    }
	
	public override void SetInChain(Chain chain) {
		if(_DamagedThisRound && chain != null)
		_DamagedThisRound = false;
		
		_MyChain = chain;
		_Graphics.setInChain(chain);
	}
	
	public override int getHealth() { 
		return _Health;
	}
	
	/// <summary>
	/// Hides the MultiTile version, so a call through a MultiTile reference gets the _PredictDamage
	/// calculation instead. Here the pending chorus amount is subtracted. During the connect state,
	/// the current chain's effective count is also subtracted when its colour shares a bit with the
	/// boss.
	/// </summary>
	public int getPredictiveHealth(){
		int realHealth = _Health - _AffectedByChorusAmount;
		
		
		if (GameManager.instance != null) {
			GameConnect game = GameManager.instance.game;
			if (game.getState() == GameConnect.GameState.STATE_CONNECT) {
				Chain stillCurrentChain = game.getCurrentChain();
				if (stillCurrentChain != null && (stillCurrentChain.getChainColor() & _ColorBits) != 0) {
					realHealth -= stillCurrentChain.getEffectiveCount();
				}
			}
		}
		
		return realHealth;
	}


    public override float GetNormalScale() { return 1.0f; }
    public override float getChainScale() { return 1.0f; }

    public int getMaxHealth()
    {
        return _MaxHealth;
    }

    public int getLowHealthPrc()
    {
        return 35;
    }


    public override int getHealthPrc()
	{
        return _Health * 100 / _GrumpyEntry.RequiredToKill;
	}

    public override void reduceHealth(Chain chain, TileBase.CollectType type)
    {
		reduceHealth(chain, type, 1);
	}
	
	public override void reduceHealth(Chain chain, TileBase.CollectType type, int amount) {
		_Graphics.currentAnim.changeState("BossDamage");
		_DamagedThisRound = true;
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_GRUMPEE_BOSS);
		// Chorus damage uses the highlight count built up so far and ignores amount.
		if(type == CollectType.CHORUS){
			_Health -= _AffectedByChorusAmount;
		}else{
			_Health -= amount;
		}
		
		Debug.Log("Boss Health: " + _Health);
		// Collect calls this only while health is above zero, so along that path the objective is
		// reported once.
		if(_Health <=0){
			GameScoreManager.objectiveSpecialRemoved(this, Tile.SPECIAL_BITS_SUPER_GRUMPY, type, 1);
			
			GameManager.instance.game.getGrid()._GridDraw.normalizeBGTiles(this);
		}
	}

    public override void Collect(TileBase.CollectType collectType, Chain chain, float delay, int amount) {
		if(_Health > 0) {
			ResetToStatic();
			reduceHealth(chain, collectType, amount);
			if (_Health <= 0) {
				AudioManager.playOneShotTotal(AudioManager.ID_SFX_GRUMPEE_BOSS_DIE);
				_Graphics.currentAnim.changeState("Death");
			}
		}
	}

    public override string getColorsString() {
        return _GrumpyEntry.TileColors;
    }

    /// <summary>
    /// The super flag is not used, and each such collect deals one point.
    /// </summary>
    public override void Collect(TileBase.CollectType collectType, Chain chain, float delay, bool super = false) {
        Collect(collectType, chain, delay, 1);
    }

    public void addHealth(int amount){
		_Health += amount;
	}

	public void reduceHealth(int amount){
		_Health -= amount;
	}
	
	public override void HighlightGonnaExplode(bool gonnaExplode) {
		// Each true call adds one pending chorus hit, and any false call clears the count.
		if (gonnaExplode) { 
			++_AffectedByChorusAmount;
		} else {
			_AffectedByChorusAmount = 0;
		}
	}
	
	public void setAnimState(AnimState val, float delay=0){
		base.setAnimState(val, delay);
	}
	
	public override Vector2 getLinePos() {
		return new Vector2((_PosX + 0.5f) * TILE_GRAPHIC_WIDTH, (_PosY + 0.5f) * TILE_GRAPHIC_HEIGHT) + _ColliderCenterOffset;
	}

	public override  void markDropStartPos(int startX, int startY, int gridHeight) { 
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
}
