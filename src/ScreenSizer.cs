/*
 * Maps the device screen onto a 1536×2048 portrait reference layout for NGUI. resizeScreenRatios
 * turns the current Screen size into an NGUI-space width and scale factors. screenSizeChanged runs
 * that step and then asks the top panel, the map view or game, the tutorial and popups to re-lay
 * themselves out. The scale helpers set a widget's or component's localScale so that its given
 * size covers or fits the screen in reference units. All helpers that use the NGUI width need
 * resizeScreenRatios to have run first; before that the width is 0 and they produce a scale of 0.
 */
using UnityEngine;

public static class ScreenSizer
{
    public static float DEV_RESOLUTION_H = 2048;
    public static float DEV_RESOLUTION_HH = DEV_RESOLUTION_H / 2;
    public static float DEV_RESOLUTION_H_INV = 1 / DEV_RESOLUTION_H;
    public static float DEV_RESOLUTION_W = 1536;
    public static float DEV_RESOLUTION_WH = DEV_RESOLUTION_W / 2;
    public static float DEV_ASPECT = DEV_RESOLUTION_W / DEV_RESOLUTION_H;

    /// <summary>
    /// Computed once, when the type is first used, from the screen size at that moment;
    /// resizeScreenRatios does not update these. Example: a 768×1024 screen gives 768 / 1536 = 0.5.
    /// </summary>
    public static float RESOLUTION_SCALE_W = Screen.width / (DEV_ASPECT * DEV_RESOLUTION_H);
    public static float RESOLUTION_SCALE_W_INV = 1 / RESOLUTION_SCALE_W;
    public static float RESOLUTION_SCALE_H = Screen.height / DEV_RESOLUTION_H;
    public static float RESOLUTION_SCALE_H_INV = 1 / RESOLUTION_SCALE_H;

    private static int _NGUIScreenWidth;
    public static int NGUIScreenWidth { get { return _NGUIScreenWidth; } }

    /// <summary>
    /// Stays Unknown until screenSizeChanged first runs.
    /// </summary>
    private static ScreenOrientation _CurrentOrientation = ScreenOrientation.Unknown;

    //resize global things
    public static int ADJUST_DELAY_GAME = 2;
    public static int ADJUST_DELAY_BOSS = 4;
    public static int ADJUST_DELAY_MAP = 2;
    public static int ADJUST_DELAY_TUTORIAL = 3;

    public static ScreenOrientation currentOrientation
    {
        get { return _CurrentOrientation; }
    }

    public static bool isLandscape
    {
        get
        {
            return Screen.width > Screen.height;
        }
    }
    //ints of w-h

    public static int CurrentScreenWidth;
    public static int CurrentScreenHeight;

    /// <summary>
    /// Layout is adjusted before the new size is stored, so CurrentScreenWidth and
    /// CurrentScreenHeight, used by isScreenSize, still hold the old size during adjustOrientation;
    /// popups are adjusted last.
    /// </summary>
    public static void screenSizeChanged()
    {
        adjustOrientation();
        _CurrentOrientation = Screen.orientation;

        CurrentScreenWidth = Screen.width;
        CurrentScreenHeight = Screen.height;
        
        PopupManager.instance.adjustOrientation();
    }

    public static void adjustOrientation()
    {
        resizeScreenRatios();

        //always adjust the top panel
        if(GeneralManager.instance.topPanel != null)
        {
            GeneralManager.instance.topPanel.adjustOrientation();
        }

        if (Scenes.SCENE_MAP.Equals(Application.loadedLevelName))
        {
            ProgressionView progr = GameObject.Find("UI Root").GetComponent<ProgressionView>();

            if(progr != null)
            {
                progr.adjustOrientation(true);
            }
        }
        else if (Scenes.SCENE_GAME.Equals(Application.loadedLevelName))
        {
            if(GameManager.instance != null && GameManager.instance.game != null)
                GameManager.instance.game.adjustorientation();
        }
        
        TutorialManager.adjustOrientation();
    }

    private static float _ScreenHalfW;
    public static void resizeScreenRatios()
    {
        // Example: a 1080×1920 screen gives 0.5625 / 0.75 = 0.75 for the width scale, 0.5625 ×
        // 2048 = 1152 for the NGUI width and 576 for the half width. The small scale is then 0.75
        // and the big scale is 1.
        _WidthScale = (float)Screen.width/(float)Screen.height / DEV_ASPECT;

        _NGUIScreenWidth = (int)((float)Screen.width / (float)Screen.height * DEV_RESOLUTION_H);
        _ScreenHalfW = _NGUIScreenWidth / 2.0f;

        _WidthScaleSmall = Mathf.Min(1, _WidthScale);
        _WidthScaleBig = Mathf.Max(1, _WidthScale);

        if(isLandscape)
        {
            // In landscape the product reduces to 1 / DEV_ASPECT, about 1.333, whatever the screen
            // size; in portrait the value is the width scale capped at 1.
            float landscapeRelation = (float)Screen.height / (float)Screen.width;
            _LandscapePixelPerfectScale = landscapeRelation * _WidthScale;
        }
        else
        {
            _LandscapePixelPerfectScale = _WidthScaleSmall;
        }
    }

    private static float _WidthScale;

    public static float widthScale { get { return _WidthScale; } }

    /// <summary>
    /// Always the long side over the short side, so the value is at least 1 in either orientation.
    /// </summary>
    public static float portraitAspect
    {
        get
        {
            if (Screen.height > Screen.width)
            {
                return (float)Screen.height / (float)Screen.width;
            }
            else
            {
                return (float)Screen.width / (float)Screen.height;
            }
        }
    }

    private static float _LandscapePixelPerfectScale;
    public static float landscapePixelPerfectScale { get { return _LandscapePixelPerfectScale; } }

    //multiplying width scale of big elements
    private static float _WidthScaleSmall;
    public static float smallWidthScale { get { return _WidthScaleSmall; } }

    //multiplying width scale of small elements
    private static float _WidthScaleBig;
    public static float bigWidthScale { get { return _WidthScaleBig; } }

    public static float screenHalfWidth { get { return _ScreenHalfW; } }
    public static float screenWidth { get { return _ScreenHalfW * 2; } }



    public static bool isScreenSize(int w, int h)
    {
        return (CurrentScreenWidth == w && CurrentScreenHeight == h);
    }

    /// <summary>
    /// Covers the screen: a screen wider than the widget scales the widget to full width and lets
    /// its height overflow, and a narrower one scales it to full height. A zero override means the
    /// widget's own size is used. Example: a 1536×2048 widget on a 1080×1920 screen has aspect 0.75
    /// &gt; 0.5625, so the scale is 2048 / 2048 = 1.
    /// </summary>
    public static void scaleSmart(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
    {
        if (overrideWidth == 0) overrideWidth = widget.width;
        if (overrideHeight == 0) overrideHeight = widget.height;

        float widestScreenAspect = overrideWidth / overrideHeight;
        float thisScreenAspect = (float)Screen.width / (float)Screen.height;

        if (thisScreenAspect >= widestScreenAspect) //scale full width
        {
            widget.transform.localScale = Vector3.one * (_NGUIScreenWidth / overrideWidth);
        }
        else if (thisScreenAspect < widestScreenAspect) //scale full height
        {
            widget.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / overrideHeight);
        }
    }

    public static void scaleToScreenHeight(UIWidget widget, float overrideHeight = 0)
    {
        if (overrideHeight == 0) overrideHeight = widget.height;
        widget.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / overrideHeight);
    }

    public static void scaleToScreenWidth(UIWidget widget, float overrideWidth = 0)
    {
        if (overrideWidth == 0) overrideWidth = widget.width;
        widget.transform.localScale = Vector3.one * (_NGUIScreenWidth / overrideWidth);
    }

    /// <summary>
    /// Scales each axis on its own, so the widget fills the screen exactly and its aspect ratio is
    /// not kept.
    /// </summary>
    public static void scaleToScreenStretch(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
    {
        if (overrideWidth == 0) overrideWidth = widget.width;
        if (overrideHeight == 0) overrideHeight = widget.height;

        Vector2 stretchScale = new Vector2(_NGUIScreenWidth / overrideWidth, DEV_RESOLUTION_H / overrideHeight);
        widget.transform.localScale = stretchScale;
    }

    /// <summary>
    /// Uses the opposite choice from scaleSmart, so the whole widget stays visible and leaves bars
    /// on the longer screen axis.
    /// </summary>
    public static void scaleToScreenFitIn(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
    {
        if (overrideWidth == 0) overrideWidth = widget.width;
        if (overrideHeight == 0) overrideHeight = widget.height;

        float widestScreenAspect = overrideWidth / overrideHeight;
        float thisScreenAspect = (float)Screen.width / (float)Screen.height;
        if (thisScreenAspect >= widestScreenAspect) //scale using height
        {
            widget.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / overrideHeight);
        }
        else if (thisScreenAspect < widestScreenAspect) //scale using width
        {
            widget.transform.localScale = Vector3.one * (_NGUIScreenWidth / overrideWidth);
        }
    }


    //resize to REAL elements
    public static void scaleSmart(Component compo, float imageW, float imageH)
    {
        float widestScreenAspect = imageW / imageH;
        float thisScreenAspect = (float)Screen.width / (float)Screen.height;

        if (thisScreenAspect >= widestScreenAspect) //scale full width
        {
            compo.transform.localScale = Vector3.one * (_NGUIScreenWidth / imageW);
        }
        else if (thisScreenAspect < widestScreenAspect) //scale full height
        {
            compo.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / imageH);
        }
    }

    public static void scaleToScreenHeight(Component compo, float imageH)
    {
        compo.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / imageH);
    }

    public static void scaleToScreenWidth(Component compo, float imageW)
    {
        compo.transform.localScale = Vector3.one * (_NGUIScreenWidth / imageW);
    }

    public static void scaleToScreenStretch(Component compo, float imageW, float imageH)
    {
        Vector2 stretchScale = new Vector2(_NGUIScreenWidth / imageW, DEV_RESOLUTION_H / imageH);
        compo.transform.localScale = stretchScale;
    }

    public static void scaleToScreenFitIn(Component compo, float imageW, float imageH)
    {
        float widestScreenAspect = imageW / imageH;
        float thisScreenAspect = (float)Screen.width / (float)Screen.height;

        if (thisScreenAspect >= widestScreenAspect) //scale using height
        {
            compo.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / imageH);
        }
        else if (thisScreenAspect < widestScreenAspect) //scale using width
        {
            compo.transform.localScale = Vector3.one * (_NGUIScreenWidth / imageW);
        }
    }
    
}
