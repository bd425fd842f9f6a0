/*
 * Models a multi-cell boss tile. It takes its size from a BossEntry, takes its health from the
 * entry's kill requirement, and runs a BossAbilitySet on a turn cycle. Construction only stores
 * the entry and graphics. init binds the graphics, sets the area, health and colour bits, and
 * builds the ability set from the game's current grid. Each turn, useAbilities advances a counter
 * and fires abilities every AttackEveryNTurns calls unless a stun uses up the turn. reduceHealth
 * drives the damage animation, audio and objective reporting.
 */
using System;
using UnityEngine;

using com.valnoza.config.generated;

public class BossTile : MultiTile {
    public const int OBJETIVE_CHORUS_DAMAGE = 2;
    public const int OBJETIVE_DAMAGE = 2;
    const int COLLECTED = 0;
    const int REQUIRED = 1;

    protected BossEntry _BossEntry;
    bool _Stunned;
    int _AttackTurnCounter;
    BossAbilitySet _Abilities;
    int _TilesExploding;

    Chain lastChain;


    public BossTile(BossEntry be, TileGraphics prefab) {
        _BossEntry = be;
        _W = be.Width;
        _H = be.Height;
        _Graphics = prefab;
        // Centres the collider over the whole footprint: a 3x2 boss gets an offset of one tile
        // width on x and half a tile height on y.
        _ColliderCenterOffset = new Vector2(
            (_W-1) * TILE_GRAPHIC_WIDTH / 2f,
            (_H-1) * TILE_GRAPHIC_HEIGHT / 2f
        );

    }

    public BossEntry getEntry() {
        return _BossEntry;
    }

    protected override void setGraphicsPos() {
    }

    public void init(int x, int y) {
        // The graphics get the tile before base.init runs; setTile reads the entry's prefab, which
        // the constructor has already stored.
        revive();
        _Graphics.setTile(this);
        base.init(x, y, 0, SPECIAL_BITS_BOSS);
        _Area = new Rect(x, y, _W, _H);
        // Health and its maximum both start at RequiredToKill, so the boss begins at 100 percent
        // for the health checks in getIdleAnimState.
        _MaxHealth = _Health = _BossEntry.RequiredToKill;
        _ColorBits = getMultiColorBitsFromEntryString(_BossEntry.TileColors);

        setColliderStatus();
        setNonDropping();
        setGraphicsPos();

        _Abilities = new BossAbilitySet(
            Config.Instance.BossAbilitiesManager.FindById(_BossEntry.Id),
            GameManager.instance.game.getGrid(),
            _ColorBits
        );

        _TileDirty = true;
    }

    public override string getIdleAnimState() {
        int hpPrc = getHealthPrc();
        // Below 25 percent it is always Idle2, and from 25 to 49 percent always Idle. At 50 and
        // above, Range(1,100) yields 1 to 99, so Idle wins 49 of 99 draws.
        if(hpPrc<25) {
            return "Idle2";
        } else if(hpPrc<50) {
            return "Idle";
        }
        if(UnityEngine.Random.Range(1,100)>50) {
            return "Idle";
        }
        return "Idle2";
    }

    public override bool useAbilities() {
        // The counter advances on every call, stunned or not, so a stun can use up an attack turn
        // without moving the schedule: with AttackEveryNTurns 3, a stun on call 3 means the next
        // attack comes on call 6.
        _AttackTurnCounter++;
        if (_Stunned) {
            _Stunned = false;
            return false;
        }
        if (_AttackTurnCounter % _BossEntry.AttackEveryNTurns == 0) {
            _Abilities.apply();
            return true;
        }
        return false;
    }

    public override bool willAttackNextTurn() {
        // True when the next useAbilities call reaches a multiple of N: with N at 3 and the
        // counter at 2, 2 % 3 is 2, so the boss attacks next. A pending stun is not considered.
        return (_AttackTurnCounter % _BossEntry.AttackEveryNTurns) == _BossEntry.AttackEveryNTurns - 1;
    }

    public override void reduceHealth(Chain chain, TileBase.CollectType type, int amount) {
        _Graphics.currentAnim.changeState("BossDamage");

        _DamagedThisRound = true;

        bool objectiveBoss = chain != null && GameManager.instance.game.IsBossObjective(chain.getChainColor());

        AudioManager.sendBossTrigger("damaged");
        if (type == TileBase.CollectType.CHORUS) {
            // Chorus hits ignore amount and deal 2 when the chain's colour is a boss objective,
            // otherwise 1. Every other collect type subtracts amount.
            _Health -= objectiveBoss ? OBJETIVE_CHORUS_DAMAGE : 1;
        } else if (type == TileBase.CollectType.MONSTER_BOSS_HIT) {
            _Health -= amount;
        } else {
            _Health -= amount;
        }

        Debug.Log("Boss Health: " + _Health);
        // Once health is zero or below, the boss is reported as a removed objective and the grid
        // background under it is normalised.
        if (_Health <= 0) {
            GameScoreManager.objectiveSpecialRemoved(this, SPECIAL_BITS_BOSS, type, 1);
            GameManager.instance.game.getGrid()._GridDraw.normalizeBGTiles(this);
        }
    }

    public int getLowHealthPrc() {
        return 35;
    }

    /// <summary>
    /// Forwards to the overload that takes an int, passing 1; the super flag is dropped.
    /// </summary>
    public override void Collect(TileBase.CollectType type, Chain chain, float delay, bool super = false) {
        Collect(type, chain, delay, 1);
    }

    public override string getColorsString() {
        return _BossEntry.TileColors;
    }
}
