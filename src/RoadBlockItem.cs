/// <summary>
/// Controls one road-block spot on the map: a button, fog sprites and textures, and a fade that
/// removes them. OpenRoadBlock opens the road-block popup, and EnableFog and DisableFog show or
/// clear the fog. A non-immediate DisableFog starts a three-second linear tween. Update advances it
/// only while no popup is open and adds a sine wobble to the alpha. When the tween ends, the fog
/// and the whole item are deactivated.
/// </summary>
public class RoadBlockItem : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject _BlockButton;
    public UnityEngine.GameObject _FogArea;
    public UnityEngine.GameObject _FogItems;

    public UISprite[] _FogItemsElems;
    public UISprite[] _FBFrames;
    public UITexture[] _FBTextures;
    /// <summary>
    /// Collected once in Awake from every UISprite under the fog area; the other arrays are
    /// assigned in the Inspector.
    /// </summary>
    protected UISprite[] _FogAreaElems;
    
    [UnityEngine.HideInInspector]    public int _Id;
    
    
    private const float SINE_SPEED = 10f;
    private const float SINE_DEPTH = 0.3f;
    private const float FADE_DURATION = 3.0f; // in secs

    private Tweener _RemoveTween;
    private float _FadeTimer;
    
    void Awake()
    {
        if(_FogArea != null)
        {
            _FogAreaElems = _FogArea.GetComponentsInChildren<UISprite>();
        }
    }
    
    void Update()
    {
        // The fade waits while any popup is open, so it plays only once the player is back on the
        // map.
        if(_RemoveTween != null && !PopupManager.instance.isPopupOpen())
        {
            _RemoveTween.update();
            applyFadeToElements();
            
            if(_RemoveTween.animating == false)
            {
                disableElements();
            }
        }
    }
    
    private void applyFadeToElements()
    {
        _FadeTimer += UnityEngine.Time.deltaTime;
        // Example: when _FadeTimer is about 0.157 s, sin(1.57) is about 1, so 0.3 is subtracted;
        // at tween progress 0.5 the alpha is 0.2. The alpha can therefore range from about -0.3 to
        // 1.3.
        float adaptSine = UnityEngine.Mathf.Sin(_FadeTimer * SINE_SPEED) * SINE_DEPTH;
        
        float animatedFading = _RemoveTween.progression.x - adaptSine;
        
        if(_FogAreaElems != null)
        {
            for(int i = 0; i < _FogAreaElems.Length; i++)
            {
                if(_FogAreaElems[i] != null && _FogAreaElems[i].gameObject != null)
                {
                    _FogAreaElems[i].alpha = animatedFading;
                }
            }
        }
        if(_FogItemsElems != null)
        {
            for(int i = 0; i < _FogItemsElems.Length; i++)
            {
                if(_FogItemsElems[i] != null && _FogItemsElems[i].gameObject != null)
                {
                    _FogItemsElems[i].alpha = animatedFading;
                }
            }
        }
        if(_FBFrames != null)
        {
            for(int i = 0; i < _FBFrames.Length; i++)
            {
                if(_FBFrames[i] != null && _FBFrames[i].gameObject != null)
                {
                    _FBFrames[i].alpha = animatedFading;
                }
            }
        }
        if(_FBTextures != null)
        {
            for(int i = 0; i < _FBTextures.Length; i++)
            {
                if(_FBTextures[i] != null && _FBTextures[i].gameObject != null)
                {
                    _FBTextures[i].alpha = animatedFading;
                }
            }
        }
    }
    
    public void OpenRoadBlock()
    {
        UnityEngine.Debug.Log ("OPEN ROADBLOCK... ?");
		
        PopupManager.instance.openPopup<RoadBlockPopup>(PopupManager.POPUP_ROADBLOCK);
    }
    
    public void EnableFog()
    {
        _FogArea.gameObject.SetActive(true);
        _FogItems.gameObject.SetActive(true);
    }
    
    public void DisableFog(bool immediate)
    {
        // A second call does nothing once a fade has started, including after it has finished,
        // because the tween is kept.
        if(_RemoveTween != null)
            return;
        
        if(immediate)
        {
            disableElements();
            return;
        }
        
        // create the tween
        _RemoveTween = new Tweener();
        _RemoveTween.easeFromTo(UnityEngine.Vector3.one, UnityEngine.Vector3.zero, FADE_DURATION, Easing.Linear);
        
        _FadeTimer = 0;
    }
    
    /// <summary>
    /// Deactivating the item's own GameObject also stops Update, so the finished tween is not
    /// stepped again.
    /// </summary>
    private void disableElements()
    {
        _FogArea.gameObject.SetActive(false);
        _FogItems.gameObject.SetActive(false);
        
        gameObject.SetActive(false);
    }
    
    public void EnableRBButton()
    {
        _BlockButton.gameObject.SetActive(true);
    }
    
    public void DisableRBButton()
    {
        _BlockButton.gameObject.SetActive(false);
    }
    
    private void OnClick()
    {
        UnityEngine.Debug.Log("OnClick caught!");
    }
}
