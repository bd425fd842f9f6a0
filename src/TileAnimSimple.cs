/*
 * Shows a tile's state by switching sprite renderers instead of driving an Animator: init hides
 * the active and sleep sprites, and changeState picks the visible renderers before recording the
 * state through the base SetState.
 */
using UnityEngine;

public class TileAnimSimple : TileAnimBase
{
    public SpriteRenderer _Active;
    public SpriteRenderer _Normal;
    public SpriteRenderer _Z1;
    public SpriteRenderer _Z2;

    bool _InChain;


	public override void init()
	{
		transform.localScale = Vector3.one;
        
        if (_Z1 != null && _Z2 != null)
        {
		    _Z1.enabled = false;
		    _Z2.enabled = false;
        }

        if (_Active != null)
        {
            _Active.enabled = false;
        }
	}

	void LateUpdate () 
	{
        update();
	}


    /// <summary>
    /// Empty override, so the base rule returning Attack and Fall to the static state does not
    /// apply here.
    /// </summary>
    protected override void update()
    {
    }

    public override void changeState(string state)
    {
        // Repeating the current state, or calling while inactive, changes nothing.
        if (state != State && gameObject.activeInHierarchy)
        {
            if (state == STATE_IN_CHAIN || state == STATE_TOUCHED) 
            {
                _Normal.enabled = false;
                _Active.enabled = true;
            }
            else
            {
                _Normal.enabled = true;
                _Active.enabled = false;
            }

		   // Sleep1 shows both Z sprites, Sleep only the first, any other state hides both;
		   // skipped unless both are assigned.
		   if(_Z1 !=null && _Z2!=null)
            {
			    if(state == STATE_SLEEP_1_DEEP)
            {
				    _Z1.enabled = _Z2.enabled = true;
			    }
			    else if(state == STATE_SLEEP_2_SHALLOW)
            {
				    _Z1.enabled = true;
				    _Z2.enabled = false;
			    }
			    else
            {
				    _Z1.enabled = false;
				    _Z2.enabled = false;
			    }
            }

            SetState(state);
        }
    }
}
