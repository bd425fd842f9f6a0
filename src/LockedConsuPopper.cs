/*
 * Short-lived tooltip, attached to a consumable's sprite, that shows the level at which the
 * consumable unlocks. create keeps at most one instance alive by destroying the previous one. set
 * then fades the tooltip in over 1.2 seconds and out over 2 seconds with one Tweener whose x
 * progression drives the alpha of both the label and the background. Each frame, Update also pins
 * the tooltip back to _RelativePosition and clamps it horizontally inside the screen; the tooltip
 * destroys itself when the fade-out ends or when a new level loads.
 */
using com.valnoza.config.generated;
using UnityEngine;

public class LockedConsuPopper : MonoBehaviour
{
    public Vector3 _RelativePosition;

    public UILabel _Label;

    public UISprite _BG;

    public Tweener _Tweener;

    public bool _Complete;

    private float _WidthH;

    private Transform _Transform;
    
    private static LockedConsuPopper _Current;

	void Update()
	{
        if (_Tweener != null)
        {
            _Tweener.update(true);

            _BG.alpha = _Label.alpha = _Tweener.progression.x;

            if(_Complete)
            {
                destroy();
            }

            _Transform.localPosition = _RelativePosition;

            // X is scaled by 1024 for the comparison with ScreenSizer.screenHalfWidth and scaled
            // back afterwards; for example, with half-width 512, _WidthH 100 and a scaled x of
            // 450, 450 + 100 exceeds 512, so x becomes 412.
            Vector3 t = _Transform.position;
            t.x *= 1024f;
            if(t.x - _WidthH < -ScreenSizer.screenHalfWidth)
            {
                t.x = -ScreenSizer.screenHalfWidth + _WidthH;
            }
            else if (t.x + _WidthH > ScreenSizer.screenHalfWidth)
            {
                t.x = ScreenSizer.screenHalfWidth - _WidthH;
            }
            t.x /= 1024f;
            _Transform.position = t;
        }

	}

    public void destroy()
    {
        _Tweener = null;

        gameObject.SetActive(false);

        Destroy (gameObject);

        _Current = null;
    }

    public void set(ConsumablesEntry e, UISprite sprite)
    {

        _Transform = gameObject.transform;

        _Tweener = new Tweener();
        _Tweener.easeFromTo(Vector3.zero, Vector3.one, 1.2f, Easing.QuintEaseOut, inDone);

        _Label.text = TextManager.Instance.getText("TID_unlocked_level", new string[] { e.UnlockAtLevel.ToString() });

        transform.parent = sprite.transform;
        _Transform.localScale = Vector3.one;
        _Transform.localPosition = _RelativePosition;

        _Label.alpha = _BG.alpha = 0;

        // Half the background width in the units used by the clamp in Update, which keeps either
        // edge from leaving the screen.
        _WidthH = _BG.width  / 2f * ScreenSizer.smallWidthScale;
    }

    void inDone()
    {
        _Tweener.easeFromTo(Vector3.one, Vector3.zero, 2f, Easing.QuintEaseIn, outDone);
    }

    void outDone()
    {
        _Complete = true;
    }

    private void OnLevelWasLoaded(int level)
    {
        destroy();
    }

    public static LockedConsuPopper create()
    {
        if (_Current != null)
        {
            _Current.destroy();
        }
        
        _Current = Instantiate(Resources.Load<LockedConsuPopper>("prefabs/LockedConsuPopper"));
        return _Current;
    }
}
