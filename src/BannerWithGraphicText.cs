/*
 * Banner whose message is a sprite loaded from a per-message atlas rather than a text label.
 */
using UnityEngine;

public class BannerWithGraphicText :BannerBase 
{
    const string ATLAS_PREFIX = "UIAtlases/InGameMessages/ingameMessage{0}";

    public UISprite message;

    protected override Vector3 GetUpPosition()
    {
        return new Vector3(0, ((ScreenSizer.DEV_RESOLUTION_H) / 2) * 1.35f, 0);
    }
    protected override Vector3 GetDownPosition()
    {
        return new Vector3(0, -((ScreenSizer.DEV_RESOLUTION_H) / 2) * 1.35f, 0);
    }
    public override void setText(string s)
    {
        // For s = "3" the path becomes "UIAtlases/InGameMessages/ingameMessage3", loaded from a
        // Resources folder.
        string texture = string.Format(ATLAS_PREFIX, s);
        UIAtlas myAtlas = Resources.Load<UIAtlas>(texture);
        message.atlas = myAtlas;
        // Resizes the sprite to its source pixel size, then resets scale and offset so the sprite
        // sits centred at its natural size.
        message.MakePixelPerfect();
        message.enabled = true;
        transform.localScale = Vector3.one;
        message.transform.localScale = Vector3.one;
        message.transform.localPosition = Vector3.zero;
        message.gameObject.SetActive(true);
    }

    public override void adjustOrientation()
    {
        transform.localScale = Vector3.one;
        message.transform.localScale = Vector3.one;
        message.transform.localPosition = Vector3.zero;
    }
}
