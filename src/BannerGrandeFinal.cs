/*
 * Grand-finale banner that hides the in-game score description, holds for CHARACTERS_STAY_DELAY
 * after dropping in, then closes itself. Each frame it also runs the base update. It then destroys
 * any tracked character animator whose layer 0 state is "End", keeping the MELODY one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerGrandeFinal : BannerBase
{
	protected const float TRANSITION_DURATION_CHAR = 0.3f;
    protected const float CHARACTERS_STAY_DELAY = 5.7f;

    protected Dictionary<GamePlayPool.PrefabKey, Animator> charactersList;

    private bool melodyAnim;
  	
    void Awake()
    {
        charactersList = new Dictionary<GamePlayPool.PrefabKey, Animator>();
		GameScope.Instance.InGameScoreDesc.GetComponent<InGameScoreDesc>().Hide();
        _Delay = 5; 
    }

	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	private bool IsAnimationStopped(Animator animator)
	{
		if (animator != null && animator.GetCurrentAnimatorStateInfo (0).IsName ("End"))
			return true;
		return false;
	}
	
	public override void setText(string s)
	{
	}

	protected override void transitionInEnded()
	{
		base.transitionInEnded ();
		
        // Closes itself 5.7 s after arriving, independent of any setDelay timer; doCloseAnim
        // ignores whichever call comes second.
        Invoke("doCloseAnim", CHARACTERS_STAY_DELAY);
	}

    protected override void transitionOutEnded()
    {
        base.transitionOutEnded();
        // The net result is _ClosedAndOut true after closeFinally, so the base update destroys the
        // banner on its next frame.
        _ClosedAndOut = false;
        closeFinally ();
    }

    protected void closeFinally()
    {        
		_ClosedAndOut = true;
    }
	
	protected override void update()
	{
        base.update();
		
		Animator characterAnimator;
		if(melodyAnim && charactersList.TryGetValue(GamePlayPool.PrefabKey.MELODY, out characterAnimator)){
			TileAnimBase melodyTileAnim = characterAnimator.gameObject.GetComponent<TileAnimBase>() as TileAnimBase;
			if(melodyTileAnim != null){
				if(!melodyTileAnim.State.Equals("GrandFinale")){
					melodyTileAnim.changeState("GrandFinale");
					melodyAnim = true;
				}
			}
		}
		DestroyCharactersAnimators ();
	}

	private void DestroyCharactersAnimators()
	{
		// Entries are destroyed but never removed, so enumerating the keys is not disturbed;
		// Destroy itself is deferred to the end of the frame.
		foreach (GamePlayPool.PrefabKey key in charactersList.Keys) {
			Animator anim = charactersList[key];
			if(IsAnimationStopped(anim) && key != GamePlayPool.PrefabKey.MELODY)
			{
				Destroy(anim.gameObject);
			}
		}
	}

    /// <summary>
    /// Left empty so the panel keeps its own depth.
    /// </summary>
    public override void setDepth(int i)
    {
    }

    public override void adjustOrientation()
    {
        transform.localScale = Vector3.one;
    }
}
