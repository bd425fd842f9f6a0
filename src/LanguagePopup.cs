/*
 * Fills a scrolling list with one checkbox row per entry in AvailableLangs, each labelled with the
 * language's own name, and ticks the row that matches TextManager.CURRENT_LANGUAGE. SelectLanguage
 * then applies a ticked row. _LanguageItems is indexed like AvailableLangs, which is how
 * tickCurrentLanguage and SelectLanguage map rows back to languages. The chosen language is stored
 * both in TextManager and, by enum name, in PlayerPrefs under LanguageSelected.
 */
using System;
using UnityEngine;

/// <summary>
/// Actual implementation of language selection popup.
/// <para>
/// After selecting a new language, the game reloads the scene so that the
/// strings are recreated in the new language.
/// </para>
/// </summary>
public class LanguagePopup : PopupBase
{
    /// <summary>
    /// The order here sets each row's index in _LanguageItems; a new language needs an entry here
    /// and a display name in getLangNameToDisplay.
    /// </summary>
    static TextManager.LANGUAGE[] AvailableLangs = new TextManager.LANGUAGE[] {
        TextManager.LANGUAGE.ca,
        TextManager.LANGUAGE.da,
        TextManager.LANGUAGE.de,
        TextManager.LANGUAGE.el,
        TextManager.LANGUAGE.en,
        TextManager.LANGUAGE.es,
        TextManager.LANGUAGE.fi,
        TextManager.LANGUAGE.fr,
        TextManager.LANGUAGE.it,
        TextManager.LANGUAGE.ja,
        TextManager.LANGUAGE.ko,
        TextManager.LANGUAGE.nb,
        TextManager.LANGUAGE.nl,
        TextManager.LANGUAGE.pt,
        TextManager.LANGUAGE.ru,
        TextManager.LANGUAGE.sv,
        TextManager.LANGUAGE.tr,
        TextManager.LANGUAGE.cn,
        TextManager.LANGUAGE.zh
        };
    /// <summary>
    /// Static, so all instances share it; every slot is written again each time a popup builds its
    /// list.
    /// </summary>
    static LanguageItemPanel[] _LanguageItems = new LanguageItemPanel[AvailableLangs.Length];

    public UIPanel _ScrollPanel;
    public UILabel _ButtonOkLabel;

    private BaseListVertical<LanguageItemPanel> _List;

    override protected void initBG()
    {
        base.initBG();

        _TitleLabel.text = TextManager.Instance.getText("TID_select_lang");
        _ButtonOkLabel.text = TextManager.Instance.getText("TID_OK");

        // The list's panel draws one depth step above the popup's own panel.
        _List = new BaseListVertical<LanguageItemPanel>("LanguageList", null, 14f);
        _List.uiPanel.depth = _Panel.depth + 1;

        loadAvailableLanguages();
        tickCurrentLanguage();
    }

    private void loadAvailableLanguages()
    {
        // Rows are added from the last language to the first, and each row is stored at its
        // language's index, so slot i always pairs AvailableLangs[i] with its row.
        for (int i = AvailableLangs.Length - 1; i >= 0; --i)
        {
            LanguageItemPanel tempLangItem = _List.addInstantiate("Prefabs/LanguageItemPanel", 1);
            if (tempLangItem != null)
            {
                tempLangItem.language = AvailableLangs[i];
                string langName = getLangNameToDisplay(AvailableLangs[i]);
                tempLangItem._NameLabel.text = langName;
            }
            _LanguageItems[i] = tempLangItem;
        }

        // After filling, the scroll view is reset and its drag amount set to zero so the list
        // opens at its start.
        UIScrollView uiSV = _List.rootGameObject.GetComponent<UIScrollView>();
        uiSV.ResetPosition();

        _List.uiScrollView.SetDragAmount(0, 0, false);
        
    }

    /// <summary>
    /// Each name is written in its own language; cn and zh map to Simplified and Traditional
    /// Chinese.
    /// </summary>
    private string getLangNameToDisplay(TextManager.LANGUAGE language)
    {
        switch (language)
        {
            case TextManager.LANGUAGE.ca:
                return "Català";
            case TextManager.LANGUAGE.cn:
                return "简体中文";
            case TextManager.LANGUAGE.zh:
                return "繁體中文";
            case TextManager.LANGUAGE.da:
                return "Dansk";
            case TextManager.LANGUAGE.de:
                return "Deutsch";
            case TextManager.LANGUAGE.el:
                return "Ελληνικά";
            case TextManager.LANGUAGE.en:
                return "English";
            case TextManager.LANGUAGE.es:
                return "Español";
            case TextManager.LANGUAGE.fi:
                return "Suomi";
            case TextManager.LANGUAGE.fr:
                return "Français";
            case TextManager.LANGUAGE.it:
                return "Italiano";
            case TextManager.LANGUAGE.ja:
                return "日本語";
            case TextManager.LANGUAGE.ko:
                return "한국어";
            case TextManager.LANGUAGE.nb:
                return "Norsk";
            case TextManager.LANGUAGE.nl:
                return "Nederlands";
            case TextManager.LANGUAGE.pt:
                return "Português";
            case TextManager.LANGUAGE.ru:
                return "Русский";
            case TextManager.LANGUAGE.sv:
                return "Svenska";
            case TextManager.LANGUAGE.tr:
                return "Türkçe";
            default:
                return "Unkonwn Language";
        }
    }

    private void tickCurrentLanguage()
    {
        // Scans from the end and stops at the first match, so at most one row is ticked here.
        for (int i = AvailableLangs.Length - 1; i >= 0; --i)
        {
            LanguageItemPanel item = _LanguageItems[i];
            if (TextManager.CURRENT_LANGUAGE == item.language)
            {
                item._Checkbox.Set(true);
                return;
            }
        }
    }

    public void SelectLanguage()
    {
        // Applies the first ticked row found from the end of the list; when no row is ticked,
        // nothing changes and the popup stays open.
        for (int i = AvailableLangs.Length - 1; i >= 0; --i)
        {
            LanguageItemPanel item = _LanguageItems[i];
            if (item._Checkbox.value)
            {
                // The enum value is passed as a byte index, so LANGUAGE values must fit in 0 to
                // 255.
                TextManager.setCurrentLanguageIndex(((byte)item.language));
                PlayerPrefs.SetString("LanguageSelected", Enum.GetName(typeof(TextManager.LANGUAGE), item.language));
                SceneLoader.ReloadScene();
                closePressed();
                return;
            }
        }
    }

    override protected Vector3 getStartOffsetPosition()
    {
        return Vector3.right + _SavedRelativePos;
    }

}
