/*
 * A hidden button that opens a build information panel after a burst of quick taps. OnClick counts
 * taps that follow the previous one within the cooldown; once that count has reached the minimum,
 * the next tap sets InfoVisible. OnGUI then draws the panel and a close button. The text, style
 * and background are created the first time the panel is drawn and reused afterwards, so later
 * changes, such as a new language, are not shown.
 */
using System.Text;
using UnityEngine;
using Facebook.Unity;


public class HiddenBuildInfoButton : MonoBehaviour {

    /// <summary>
    /// Only the first instance to wake is stored, so close affects that one alone.
    /// </summary>
    public static HiddenBuildInfoButton instance;

    bool InfoVisible = false;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public static void close()
    {
        if (instance != null)
        {
            instance.InfoVisible = false;
        }
    }

    /// <summary>
    /// Maximum gap in seconds between taps for them to count as one burst.
    /// </summary>
    float _CoolDown = 0.5f;
    float _LastTouchTime;

    int _MinimumValidTouches = 8, _ValidTouches;

    /// <summary>
    /// Trace from a fresh start: tap 1 resets the count to 0, and taps 2 to 9, each within 0.5 s of
    /// the last, raise it to 8. Tap 10 sees 8 and opens the panel, then counts itself as 1, so the
    /// tenth quick tap opens it.
    /// </summary>
    public void OnClick()
    {
        // Outside debug builds the button hides when no manifest is loaded, but this tap is still
        // counted.
        if (!BuildMachine.BuildManifest.loaded && !Debug.isDebugBuild)
        {
            this.gameObject.SetActive(false); //make this invisible if we cannont load the manifest and not a debug build
        }


        if (_ValidTouches >= _MinimumValidTouches)
        {
            Debug.Log("Show Build Debug");
            InfoVisible = true;
            _ValidTouches = 0;
        }


        // Time since level load restarts on each level, so gaps are measured on that clock.
        if (Time.timeSinceLevelLoad - _LastTouchTime <= _CoolDown)
        {
            _ValidTouches++;
        }
        else
        {
            _ValidTouches = 0;
        }

        _LastTouchTime = Time.timeSinceLevelLoad;
    }


    private Texture2D boxTexture;
    private GUIStyle newBoxStyle;
    private GUIStyle newButtonStyle;
    private StringBuilder infoBuilder;
    private string info;

    void OnGUI()
    {

        if (InfoVisible)
        {
            // A 1x1 opaque grey texture serves as the panel background.
            if (boxTexture == null)
            {
                Color boxColor = Color.gray;
                boxColor.a = 1;
                boxTexture = MakeTexture(1, 1, boxColor);

            }
            if (newBoxStyle == null)
            {

                newBoxStyle = GUI.skin.box;
                newBoxStyle.fontSize = 20;
                newBoxStyle.wordWrap = true;
                newBoxStyle.alignment = TextAnchor.MiddleCenter;
                newBoxStyle.richText = true;

                newBoxStyle.normal.background = boxTexture;
            }

            // The manifest fields are read only when loaded, which avoids their empty-string
            // warnings.
            if (info == null)
            {
                infoBuilder = new StringBuilder();

                //Top Debug Information
                infoBuilder.AppendLine("Hidden Build Info");
                infoBuilder.AppendLine();
                infoBuilder.AppendLine("Facebook AppId: <b>" + FB.AppId + "</b>");
                infoBuilder.AppendLine("Server Host: <b>" + ServerConfig.SERVER_HOST + "</b>");
                infoBuilder.AppendLine();
                infoBuilder.AppendLine("SystemInfo:");
                infoBuilder.AppendLine("DeviceModel: " + SystemInfo.deviceModel);
                infoBuilder.AppendLine("DeviceName: " + SystemInfo.deviceName);
                infoBuilder.AppendLine("OperatingSystem: " + SystemInfo.operatingSystem);
                infoBuilder.AppendLine("SystemMemorySize: " + SystemInfo.systemMemorySize);
                infoBuilder.AppendLine("graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
                infoBuilder.AppendLine("ProcessorType: " + SystemInfo.processorType);
                infoBuilder.AppendLine("ProcessorCount: " + SystemInfo.processorCount);
                infoBuilder.AppendLine("IsTablet: " + NaturalOrientation.isTablet());
                infoBuilder.AppendLine();
                infoBuilder.AppendLine("BuildManifest Loaded: <b>" + (BuildMachine.BuildManifest.loaded ? "true" : "false") + "</b>");
                if (BuildMachine.BuildManifest.loaded)
                {
                    infoBuilder.AppendLine("buildNumber: <b>" + BuildMachine.BuildManifest.buildNumber + "</b>");
                    infoBuilder.AppendLine("unityVersion: <b>" + BuildMachine.BuildManifest.unityVersion + "</b>");
                    infoBuilder.AppendLine("scmBranch: <b>" + BuildMachine.BuildManifest.scmBranch + "</b>");
                    infoBuilder.AppendLine("scmCommitId: <b>" + BuildMachine.BuildManifest.scmCommitId + "</b>");
                }
                infoBuilder.AppendLine();
                infoBuilder.AppendLine("Language: <b>" + TextManager.CURRENT_LANGUAGE.ToString() + "</b>");

                info = infoBuilder.ToString();
            }

            if (info != null && newBoxStyle != null)
            {
                int boxWidth = Screen.width;
                // The panel covers the full width and the top half of the screen.
                int boxHeight = Screen.height / 2;

                GUI.Box(new Rect(0, 0, boxWidth, boxHeight), info, newBoxStyle);
            }


            // The button is 200 by 100 pixels, centred horizontally, with its top 200 pixels above
            // the bottom edge.
            if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 200, 200, 100), "CLOSE", newBoxStyle))
            {
                InfoVisible = false;
            }
        }
    }




    /// <summary>
    /// Fills width times height pixels with one colour and calls Apply to upload them to the
    /// texture.
    /// </summary>
    private Texture2D MakeTexture(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];
        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;
        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }
}
