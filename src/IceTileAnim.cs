/*
 * Animates an ice overlay tile. Health selects between the solid and cracked ice objects, and a
 * character sprite shows the tile's colour or special type. Crack and destroy events play a sound
 * and switch the animation state. Once the destroyed state has run long enough and its animation
 * has stopped, the component destroys its own game object.
 */
using System;
using UnityEngine;

public class IceTileAnim : TileAnimBase {

    private const float DISABLE_TIME = 0.8f;

    private const int RED = 0;
    private const int BLUE = 1;
    private const int PURPLE = 2;
    private const int GREEN = 3;
    private const int YELLOW = 4;
    private const int HAPPY = 5;
    private const int GRUMPY = 6;
    private const int DELIVER = 7;
    private const int EMPTY = 8;
    private const int STAGES = 2;

    /// <summary>
    /// Sprite names indexed by the constants above; setColor reads entries up to index 7.
    /// </summary>
    public string[] _SpriteNames;

    public UISprite _SpriteChar;
    public GameObject SolidIce;
    public GameObject BreakIce;

    public IceTileAnim() {
    }

    public void UpdateHealth(int health) {
        // Health is clamped to 0..2. At 2 solid ice shows, at 1 cracked ice shows, and at 0
        // neither shows and the character is hidden. The object name follows the value, e.g. ice1.
        health = Mathf.Clamp(health, 0, STAGES);
        name = "ice" + health.ToString();
        SolidIce.SetActive(health == 2);
        BreakIce.SetActive(health == 1);
        _SpriteChar.gameObject.SetActive(health > 0);
    }

    public void BrokenIce(Tile tile) {
        // A tile that is no longer special counts as health 0, which clears all the ice visuals.
        int health = tile.isNoSpecial() ? 0 : tile.getHealth();
        UpdateHealth(health);
        // The sound and state change happen only while the animator is active in the hierarchy;
        // the visuals update either way.
        if (Animator != null && Animator.gameObject.activeInHierarchy) {
            AudioManager.PlayLoundSound(AudioManager.ID_SFX_ICE_CRACK);
            Debug.LogWarning("BROKEN ICE");
            changeState(STATE_ICE_BROKEN);
        }
    }

    public void DestroyIce(Tile tile) {
        int health = tile.isNoSpecial() ? 0 : tile.getHealth();
        UpdateHealth(health);
        if (Animator != null && Animator.gameObject.activeInHierarchy) {
            AudioManager.PlayLoundSound(AudioManager.ID_SFX_ICE_CRACK);
            Debug.LogWarning("DESTROY ICE");
            changeState(STATE_ICE_DESTROYED);
        }
    }

    public override void setColor(int color, int special, int health) {
        UpdateHealth(health);
        // Special bits are checked before colour, in the order HAPPEE, GRUMPEE, DELIVER. The
        // colour must equal one bit value exactly, otherwise the character is hidden, even if
        // UpdateHealth just showed it.
        if ((special & TileBase.SPECIAL_BITS_HAPPEE) != 0) {
            _SpriteChar.spriteName = _SpriteNames[HAPPY];
        } else if ((special & TileBase.SPECIAL_BITS_GRUMPEE) != 0) {
            _SpriteChar.spriteName = _SpriteNames[GRUMPY];
        } else if ((special & TileBase.SPECIAL_BITS_DELIVER) != 0) {
            _SpriteChar.spriteName = _SpriteNames[DELIVER];
        } else if (color == TileBase.COLOR_BITS_YELLOW) {
            _SpriteChar.spriteName = _SpriteNames[YELLOW];
        } else if (color == TileBase.COLOR_BITS_BLUE) {
            _SpriteChar.spriteName = _SpriteNames[BLUE];
        } else if (color == TileBase.COLOR_BITS_PURPLE) {
            _SpriteChar.spriteName = _SpriteNames[PURPLE];
        } else if (color == TileBase.COLOR_BITS_RED) {
            _SpriteChar.spriteName = _SpriteNames[RED];
        } else if (color == TileBase.COLOR_BITS_GREEN) {
            _SpriteChar.spriteName = _SpriteNames[GREEN];
        } else {
            _SpriteChar.gameObject.SetActive(false);
        }
    }

    protected override void update() {
        if (Animator != null && Animator.gameObject.activeInHierarchy) {
            // enabledTimer accumulates only in the destroyed state. After 0.8 seconds the object
            // is destroyed as soon as the animation has stopped.
            if (State.Equals(STATE_ICE_DESTROYED)) {
                enabledTimer += Time.deltaTime;
                if (enabledTimer > DISABLE_TIME) {
                    if (IsAnimationStopped()) {
                        enabledTimer = 0;
                        Destroy(gameObject);
                    }
                }
            }
        }
        // The base update still runs on the frame the object is queued for destruction, since
        // Unity defers Destroy.
        base.update();
    }
}
