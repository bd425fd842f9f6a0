using UnityEngine;
using System;

[Serializable]
public struct AtlasQualitySettings
{
    /// <summary>
    /// Ordered from highest to lowest; High is the default value 0.
    /// </summary>
    public enum Quality
    {
        High,
        Medium,
        Low
    }

    //Webplayer and editor setting, this is the place where all atlas variations are stored.
    public UIAtlas ReferenceAtlas;
    public Quality CurrentSelected;
    public UIAtlas HiRes;
    public UIAtlas MeRes;
    public UIAtlas LoRes;
}
