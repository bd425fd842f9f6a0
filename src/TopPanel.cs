/*
 * Persistent top bar showing the heart count and refill timer, the gold and silver balances, and
 * buttons that open the matching shops. It rides on a UIAnchor pinned to the top of the UI parent.
 * It slides in and out by tweening the anchor's pixelOffset.y between the background height and
 * zero, in response to global ShowTopBar and HideTopBar events. While marked shown it refreshes
 * every label each frame, and a change of language re-runs Start to reload its texts.
 */
using UnityEngine;

public class TopPanel : MonoBehaviour 
{
    private const string HEART_NORMAL = "redheart";
    private const string HEART_WINGED = "goldheart";
    private const string HEART_BUY_FULL = "lifeGoldIcon";
    private const string HEART_BUY = "lifeIcon";
    public UnityEngine.Transform _SCDeco;
    public UnityEngine.Transform _HCDeco;
    public UnityEngine.Transform _HeartDeco;
    public UISprite _BackGroundRef;
    public UISprite _HeartIcon;
    public UILabel _HeartAmountLabel;
    public UILabel _HeartTimeLabel;
    public UILabel _HeartFullLabel;
    public UILabel _HCAmountLabel;
    public UILabel _SCAmountLabel;

    public InteractiveObject _AddHeartButton;
    public InteractiveObject _AddHCButton;
    public InteractiveObject _AddSCButton;

    private UIPanel panel;
    private UIAnchor _ParentAnchor;
    private Tweener _Tween;
    private bool _CurrentlyShown = false;
    private string tempString = string.Empty;
    private TextManager.LANGUAGE CurrentLanguage;
	
	// Use this for initialization
	void Awake () 
	{
        setParentAndActive();

        // Survives scene loads; the public setParentAndActive rebuilds its anchor and parent.
        DontDestroyOnLoad(gameObject);
        
        panel = GetComponent<UIPanel>();
	}
	
    public UILabel heartTimeLabel
    {
        get { return (_HeartTimeLabel); }
    }

    public int PanelDepth
    {
        get
        {
            // Relies on Awake having cached the panel.
            return panel.depth;
        }
        set
        {
            panel.depth = value;
        }
    }

    public void setParentAndActive (){
        // Any existing anchor is destroyed and a fresh one added, so the anchor ends up with only
        // the settings made here.
        if(GetComponent<UIAnchor>()){
            Destroy(GetComponent<UIAnchor>());
        }
        _ParentAnchor = gameObject.AddComponent<UIAnchor>();
        _ParentAnchor.enabled = true;
        _ParentAnchor.side = UIAnchor.Side.Top;
        gameObject.SetActive(true);
        transform.parent = GeneralManager.GetUIParent();
        _ParentAnchor.uiCamera = GlobalScope.UICamera.GetComponent<Camera>();
        _ParentAnchor.container = GeneralManager.GetUIParent ().gameObject;
        // On the Map scene the flag is false, so show() can run its drop-in tween. Elsewhere the
        // bar counts as shown, and the offset is set straight to the background height.
        _CurrentlyShown = !(Application.loadedLevelName == "Map");
        if (!_CurrentlyShown) {
            show();
        }else {
            _ParentAnchor.pixelOffset = new Vector3(0, _BackGroundRef.height,0);
        }
        adjustOrientation();
    }  
    public void adjustOrientation (){
        transform.localScale = Vector3.one;
    }

    void Start()
	{
   		CurrentLanguage = TextManager.CURRENT_LANGUAGE;

        // Listeners are cleared before adding so that running Start again on a language change
        // does not stack click handlers.
        _AddHeartButton.removeAllEventListeners();
        _AddHeartButton.addEventListener("OnClick", addHeartClick);


        _HeartAmountLabel.text = string.Empty;

        _HeartTimeLabel.text = string.Empty;

        _HeartFullLabel.text = TextManager.Instance.getText ("TID_HEARTS_FULL");

        _HCAmountLabel.text = string.Empty;
        _AddHCButton.removeAllEventListeners();
        _AddHCButton.addEventListener("OnClick", addHCPressed);
		_SCAmountLabel.text = string.Empty;
        _AddSCButton.removeAllEventListeners();
        _AddSCButton.addEventListener("OnClick", addSCPressed);
        
        GeneralManager.instance.addEventListener("HideTopBar", hide);
        GeneralManager.instance.addEventListener("ShowTopBar", show);
        // The hidden offset is the background height times the vertical scale; a height of 120 at
        // scale 1 gives 120.
        Vector3 hiddenPosition = new Vector3(0, _BackGroundRef.height * transform.localScale.y, 0);
        
        _ParentAnchor.pixelOffset.y = hiddenPosition.y;
	}

    public void OnDestroy(){
        GeneralManager.instance.removeEventListener("HideTopBar", hide);
        GeneralManager.instance.removeEventListener("ShowTopBar", show);
    }
	
    public void show(IBaseEvent baseEvent = null)
    {
        // The guard keeps a repeat ShowTopBar event from restarting the drop.
        if (!_CurrentlyShown)
        {
            // The slide starts from the hidden offset and bounces down to zero over one second;
            // droppedIn then reports to the tutorial.
            Vector3 hiddenPosition = new Vector3(0, _BackGroundRef.height * transform.localScale.y, 0);
			_ParentAnchor.pixelOffset.y = hiddenPosition.y;
			
			_Tween = new Tweener();			
			_Tween.easeFromTo(hiddenPosition, Vector3.zero, 1.0f, Easing.BounceEaseOut, droppedIn);
			
			_CurrentlyShown = true;		
		}
    }

    void droppedIn()
    {
        TutorialManager.reportTopBarDown();
    }
    public void hide(IBaseEvent baseEvent = null)
    {
        if (_CurrentlyShown)
        {
			Vector3 hiddenPosition = new Vector3(0, _BackGroundRef.height * transform.localScale.y, 0);
			
			_Tween = new Tweener();			
			// Starts from the current offset, so a hide during a running drop continues from where
			// the bar is.
			_Tween.easeFromTo(_ParentAnchor.pixelOffset, hiddenPosition, 1.0f, Easing.BackEaseOut, null);

            _CurrentlyShown = false;
		}
    }

    private void addHeartClick(IBaseEvent baseEvent = null)
    {
        if(TutorialManager.handleButton("BuyLifes")){
            // Opens the heart shop only when no GetHeartsPopup or HCShopPopup is open and no scene
            // is loading.
            if (PopupManager.instance.getOpenPopupOfType<GetHeartsPopup>() == null && 
                PopupManager.instance.getOpenPopupOfType<HCShopPopup>() == null)
            {
                if (!SceneLoader.IsLoading) GeneralManager.OpenHeartShop(true);}
        }
    }

    public void addHCPressed(IBaseEvent baseEvent = null)
    {
        if(TutorialManager.handleButton("AddGold")){
            // The gold and silver shops exclude each other: either one being open blocks both
            // buttons.
            if (PopupManager.instance.getOpenPopupOfType<HCShopPopup>() == null &&
                PopupManager.instance.getOpenPopupOfType<SCShopPopup>() == null)
            {
                if (!SceneLoader.IsLoading) PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
            }
        }
    }

    public void addSCPressed(IBaseEvent baseEvent = null)
    {
        if(TutorialManager.handleButton("AddSilver")){
			if (PopupManager.instance.getOpenPopupOfType<HCShopPopup>() == null &&
                PopupManager.instance.getOpenPopupOfType<SCShopPopup>() == null)
            {
                if (!SceneLoader.IsLoading) PopupManager.instance.openPopup<SCShopPopup>("Popups/SCShopPopup");
			}
		}
    }

    private void Update()
    {
        if (_Tween != null && _Tween.animating)
        {
            // The anchor is enabled only while tweening, so it repositions the bar during the
            // slide and leaves it still otherwise.
            _ParentAnchor.enabled = true;
            _Tween.update(true);
            // Only y is taken from the tween; x stays as the anchor has it.
            _ParentAnchor.pixelOffset.y = _Tween.progression.y;
        }
        else
        {
            _ParentAnchor.enabled = false;
        }

        if (_CurrentlyShown)
        {
            if (_HeartAmountLabel != null && _HeartTimeLabel != null)
            {
                tempString = HeartManager.instance.getHeartsRemaining().ToString();
                _HeartAmountLabel.text = tempString;

				GameObject labelObject;
				// When hearts are full, the refill timer is swapped for the full label.
				if(HeartManager.instance.isHeartsFull())
				{					
					labelObject = _HeartTimeLabel.gameObject;
					Utils.GameObjectActive(ref labelObject, false);
					labelObject = _HeartFullLabel.gameObject;
					Utils.GameObjectActive(ref labelObject, true);
				}
				else
				{
                	tempString = HeartManager.instance.getTimeRemainingString();
                	_HeartTimeLabel.text = tempString;
					labelObject = _HeartTimeLabel.gameObject;
					Utils.GameObjectActive(ref labelObject, true);
					labelObject = _HeartFullLabel.gameObject;
					Utils.GameObjectActive(ref labelObject, false);
				}
				
				
                updateHeartIcon();
                // This reduces to: not full, or a slot can still be bought. Full with no slot to
                // buy gives false, which sets the gold icon and hides the add button.
                bool show = !HeartManager.instance.isHeartsFull()  || (HeartManager.instance.isHeartsFull() && HeartManager.instance.canBuyHeartSlot());
				if(!show) _HeartIcon.spriteName = HEART_BUY_FULL;
				else _HeartIcon.spriteName = HEART_BUY;
				GameObject addHeartObject = _AddHeartButton.gameObject;
				Utils.GameObjectActive(ref addHeartObject, show);
            }

            if (_HCAmountLabel != null)
            {
                int balance = Payments.GetGoldBalance();
                _HCAmountLabel.text = balance.ToString();
            }

            if (_SCAmountLabel != null)
            {
                _SCAmountLabel.text = SoftCurrencyManager.getBalance().ToString();
            }
        }
		// The language is checked every frame, even while the bar is hidden.
		if (CurrentLanguage != TextManager.CURRENT_LANGUAGE)
		{
			CurrentLanguage = TextManager.CURRENT_LANGUAGE;
		    Start(); //We reload texts!
			
		}
	}

    private void updateHeartIcon()
    {
        if (HeartManager.instance.isUsingExtraHearts())
        {
            // Compared first so the sprite name is written only on a change.
            if (_HeartIcon.spriteName != HEART_WINGED)
            {
                _HeartIcon.spriteName = HEART_WINGED;
            }
        }
        else
        {
            if (_HeartIcon.spriteName != HEART_NORMAL)
            {
                _HeartIcon.spriteName = HEART_NORMAL;
            }
        }
    }
}
