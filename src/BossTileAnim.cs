/*
 * Boss animation component: changeState forwards to the base, and the per-frame update is
 * overridden with a body that does no work.
 */
using UnityEngine;

public class BossTileAnim : TileAnimBase {    
    public BossTileAnim() {
    }

    public override void changeState(string state) {
        base.changeState(state);        
    }

    protected override void update() {
        if (Animator != null && Animator.gameObject.activeInHierarchy) {
        }
    }
}
