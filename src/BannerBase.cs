/*
 * Runs transient banners that drop in from above, wait, then slide off below and destroy
 * themselves. Start begins an elastic in-tween, and update copies each tween step into the local
 * position. doCloseAnim is called directly or by the setDelay timer and starts the out-tween. When
 * that tween ends it sets _ClosedAndOut, so the next update fires the close callback and destroys
 * the banner.
 */
using UnityEngine;

public class BannerBase : MonoBehaviour
{
    protected Tweener _TransitionTween;
    protected bool _IsClosing = false;
    protected bool _ClosedAndOut = false;
    protected float _Delay = 2f;
    protected float SHOW_TIME = .7f;
    protected float HIDE_TIME = .5f;
    protected UIPanel _Panel = null;
    private PopupManager.BannerClosedDelegate _CloseCallback = null;

    protected virtual Vector3 GetUpPosition() {
        // Puts the banner 1.35 times half the reference height above centre; for a height of 1000
        // that is y = 675.
        return new Vector3(0, ((ScreenSizer.DEV_RESOLUTION_H) / 2) * 1.35f, 0);
    }

    protected virtual Vector3 GetDownPosition() {
        return new Vector3(0, -((ScreenSizer.DEV_RESOLUTION_H) / 2) * 1.35f, 0);
    }

	private void Start()
	{		
		_TransitionTween = new Tweener();		
		
		transform.parent = GeneralManager.GetUIParent();
		
		transform.localPosition = GetUpPosition();
        adjustOrientation();
		_TransitionTween.easeFromTo(transform.localPosition, Vector3.zero, SHOW_TIME, Easing.ElasticEaseOut, transitionInEnded);
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_POPUP_OPEN);
	}

    public virtual void setDepth(int i)
    {
        if (_Panel == null)
        {
            // Caches the UIPanel on first use so later depth changes skip the lookup.
            _Panel = GetComponent<UIPanel>();
        }
        _Panel.depth = i;
    }
    private void Update()
    {
        update();
  	}
    protected virtual void update(){
        if (_TransitionTween.animating)
        {
            _TransitionTween.update(true);
            transform.localPosition = _TransitionTween.progression;
        }
        else if (_ClosedAndOut)
        {
            if(_CloseCallback != null)
            {
                _CloseCallback();
            }
            Destroy(gameObject);
            // Unity defers Destroy to the end of the frame, so this reference check still sees the
            // live object.
            if (PopupManager.instance.Banner == this)
            {
                PopupManager.instance.nullBanner();
            }
        }
    }
	
	protected virtual void transitionInEnded()
	{
	}
	
	protected virtual void transitionOutEnded()
	{
		_ClosedAndOut=true;
	}

    public virtual void doCloseAnim()
    {
        // The flag makes repeat calls, such as a manual close racing the delay timer, start only
        // one out-tween.
        if (!_IsClosing)
        {
            TutorialManager.reportBannerClosing(this.GetType());
            _TransitionTween = new Tweener();
            _TransitionTween.easeFromTo(transform.localPosition, GetDownPosition(), HIDE_TIME, Easing.QuadEaseIn, transitionOutEnded);
            _IsClosing = true;
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_POPUP_CLOSE);
        }
    }

    public virtual void setText(string s)
    {

    }

    public virtual void setCallBack(PopupManager.BannerClosedDelegate callBack)
    {
        _CloseCallback = callBack;
    }

    public void setDelay(float delay){
        // A zero or negative delay falls back to _Delay, which is 2 s unless a subclass changes it
        // in Awake. The method is invoked by name, so renaming doCloseAnim breaks the timer.
        if(delay <= 0)
        {
            Invoke("doCloseAnim", _Delay);
        
        }
        else
        {
            Invoke("doCloseAnim", delay);

        }
    }

    public virtual void adjustOrientation()
    {
        transform.localScale = Vector3.one;
    }


}
