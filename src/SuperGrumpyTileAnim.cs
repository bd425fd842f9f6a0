/*
 * Boss animator that moves from idle or damage back to the static state, then re-enters static
 * once more than 0.1 seconds have built up in it.
 */
using UnityEngine;

public class SuperGrumpyTileAnim : TileAnimBase {
	private const float DISABLE_TIME = 0.1f;

    public override void changeState(string state) {
		base.changeState(state);
	}


	protected override void update() {
		if(Animator != null && Animator.gameObject.activeInHierarchy) {
			if (State == STATE_IDLE || State == STATE_BOSS_DAMAGE)
				{
				changeState(staticState);
			}
			if(State ==  STATE_STATIC){
				enabledTimer += Time.deltaTime;
				if(enabledTimer > DISABLE_TIME){
					changeState(STATE_STATIC);
				}
			}
		}
	}
}
