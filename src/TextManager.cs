/*
 * Loads a semicolon-separated text table from Resources when constructed, which Instance does on
 * first access, and serves localised strings by TID. The first row is a header. Each later row
 * holds an id followed by one column per language, in LANGUAGE enum order after EMPTY. Every id
 * maps to one row index, shared by all the language arrays. The current language comes from player
 * preferences, else the device language, else it keeps its prior value, English by default.
 * getText reads it on each lookup unless a language is passed.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class TextManager {

    /// <summary>
    /// Enum value n maps to file column n and to languageArray[n-1]; EMPTY means no language and
    /// has no column.
    /// </summary>
    public enum LANGUAGE : byte {
        EMPTY = 0,
        ar, ca, cn, da, de, el, 
        en, engb, es, esus, eu, fi, fr,
        he, hi, island, it, ja,
        ko, nb, nl, pl, pt, ptpt, 
        ru, sv, tr, zh
    }
    public static LANGUAGE CURRENT_LANGUAGE = LANGUAGE.en; //indexed by the Enum above, don't move

    private const string TEXTFILE = "tids/NewTid";

    private const string MISSING_IN_FILE = "Missing in file";
    private const string FILE_EDIT_ERROR = "Error in the format of row, Error found near row with data: ";
    private const string EXISTS_ERROR = "Two or more TIDs with same id: ";
    private const string NOT_FOUND = "Error";

    private const string DOUBLE_LINEBREAK = "\r\n";
    public const string LINEBREAK_AS_STRING = "\n";
    public static char[] LINEBREAK_SEPERATOR = new char[] { '\n', '\r' };

    private const string CUSTOM_LINEBREAK = "/n";

    private const string PARAM_START = "@%";
    private const string PARAM_END = "";

    private static char[] FIELD_SEPERATOR = new char[] { ';' };

    /// <summary>
    /// Set in the constructor to the enum's value count, EMPTY included, which sizes languageArray.
    /// </summary>
    private static int LANGUAGES_MAX = 0;

    private static TextManager _Instance;
    public static TextManager Instance {
        get { 
            if (_Instance == null) {
                _Instance = new TextManager();
            }
            return _Instance; 
        }
    }

    public void ForceInit()
    {
        Debug.Log("TextManager: this call only serves to force TextManager instance creation if not already created");
    }


    private Dictionary<string, int> tidsDictionary;
    private string[][] languageArray;

    public TextManager() {

        Debug.Log("TextManager: initializing...");

        LANGUAGES_MAX = Enum.GetValues(typeof(LANGUAGE)).Length;
        languageArray = new string[LANGUAGES_MAX][];

        tidsDictionary = new Dictionary<string, int>(600);

        // The language is chosen before the file loads; this only sets CURRENT_LANGUAGE, which
        // each lookup reads.
        setupCurrentLanguage();
        
        //Load the txt
        TextAsset textFile = Resources.Load(TEXTFILE, typeof(TextAsset)) as TextAsset;
        if (textFile == null) {
            Debug.LogError("Could not read file: " + TEXTFILE);
        } else {
            createLanguagesMatrix(textFile);
        }
        Debug.Log("TextManager: completed");
    }

    private static void setupCurrentLanguage() {

        // load from Player Prefs, eg set by user from Settings menu
        try {

            // An absent or unknown preference makes Enum.Parse throw, which falls through to the
            // device language. Parsing is case-sensitive, so stored values must match the enum
            // names, such as en.
            string lang = PlayerPrefs.GetString("LanguageSelected", string.Empty);

            CURRENT_LANGUAGE = (LANGUAGE) (byte) Enum.Parse(typeof(LANGUAGE), lang);

            Debug.Log("TextManager: set current language from player pref: " + lang);


            return;
        } catch (Exception e) {
            Debug.LogWarning("TextManager: Could not set current language from Player Prefs. Exception: " + e);
        }

        
        // Set from device locale

        SystemLanguage systemLang = Application.systemLanguage;
        Debug.Log("Device Language as per UnityEngine.SystemLanguage: " + systemLang);        

        try {
            // Unmapped system languages give en; if parsing still fails, CURRENT_LANGUAGE keeps
            // its previous value.
            String lang = SystemLanguageHelper.Get2LetterISOCodeFromSystemLanguage(systemLang, "en");

            CURRENT_LANGUAGE = (LANGUAGE) (byte) Enum.Parse(typeof(LANGUAGE), lang);

            Debug.Log("TextManager: set Device Language: " + lang);
        } catch (Exception e) {
            Debug.LogWarning("TextManager: could not set device language " + systemLang + ". Exception: " + e);
        }
    }

    private void createLanguagesMatrix(TextAsset textFile) {

        string txt = Encoding.UTF8.GetString(textFile.bytes);
        // CRLF pairs collapse to one newline first; any lone CR left over also splits a row.
        txt = txt.Replace(DOUBLE_LINEBREAK, LINEBREAK_AS_STRING);

        string[] rows = txt.Split(LINEBREAK_SEPERATOR);

        // Header cells after the first define the languages, so keys.Length - 1 columns are read
        // from each row.
        string[] keys = rows[0].Split(FIELD_SEPERATOR);

        for (int row = 1; row < rows.Length; row++) {
            string[] data = rows[row].Split(FIELD_SEPERATOR);

            string tid = data[0];
            // Empty ids, such as the row a trailing newline produces, are logged and skipped,
            // leaving that row index unused.
            if (string.IsNullOrEmpty(tid)) {
                Debug.LogError(FILE_EDIT_ERROR + rows[row] + " with id: " + row + ", Check to see that the TID files does not have empty line break at the end of the file, last data read: (" + rows[row - 1] + ")");
                continue;
            }
            // Ids are stored trimmed and upper-case, so lookups, which also upper-case, ignore
            // case.
            tid = tid.Trim().ToUpper();

            // For duplicate ids the first row wins.
            if (tidsDictionary.ContainsKey(tid)) {
                Debug.LogError(EXISTS_ERROR + tid);
                continue;
            }

            // Row r is stored at index r-1 in every language array; each array is sized
            // rows.Length, so it has room.
            tidsDictionary.Add(tid, row - 1); // remember row in enum file

            for (int language = 0; language < keys.Length - 1; language++) {

                if (languageArray.Length <= language) {
                    Debug.LogError("LANGUAGES_MAX Needs to be updated");
                    break;
                }

                if (languageArray[language] == null) {
                    languageArray[language] = new string[rows.Length];
                }

                string str = null;
                // Rows with fewer cells than the header get the missing-text marker for the
                // trailing languages. Values have spaces trimmed, and /n or /N become newlines.
                if (language < data.Length - 1) {
                    str = data[language + 1];

                    str = str.TrimStart(' ');
                    str = str.TrimEnd(' ');

                    str = str.Replace(CUSTOM_LINEBREAK, LINEBREAK_AS_STRING);
                    str = str.Replace(CUSTOM_LINEBREAK.ToUpper(), LINEBREAK_AS_STRING);
                }

                if (string.IsNullOrEmpty(str)) {
                    str = MISSING_IN_FILE;
                }

                languageArray[language][row-1] = str;
            }
        }
    }

    public string getText(string tid, string[] param, bool toUpper = false, LANGUAGE language = LANGUAGE.EMPTY) {
        if (tid == null) {
            return "IS_NULL";
        }

        // Only this overload adds the TID_ prefix; the other looks the id up as given.
        if (!tid.StartsWith("TID_", StringComparison.OrdinalIgnoreCase)) {
            tid = "TID_" + tid;
        }

        // After the lookup, placeholders @%1, @%2 ... are replaced by param[0], param[1] ...:
        // 'Level @%1' with {"5"} gives 'Level 5'.
        string txt = getText(tid, toUpper, language);
        for (int i = 0; i < param.Length; i++) {
            string a = PARAM_START + (i + 1) + PARAM_END;

            txt = txt.Replace(a, param[i]);            
        }

        // A text that reads NULL becomes the id plus -NULL, so it stands out on screen.
        if ("NULL".Equals(txt)) {
            txt = tid + "-NULL";
        }
        return txt;
    }

    public string getText(string tid, bool toUpper = false, LANGUAGE language = LANGUAGE.EMPTY) {
        if (tid == null) {
            return "IS_NULL";
        }
        string sRet = NOT_FOUND;

        int languageIndex = -1;

        if (language != LANGUAGE.EMPTY) {
            // Enum values start after EMPTY, so the language with value n reads
            // languageArray[n-1].
            languageIndex = ((int)language) - 1;
        } else {
            languageIndex = ((int)CURRENT_LANGUAGE) - 1;
        }
        int value = -1;
        if (tidsDictionary.TryGetValue(tid.ToUpper(), out value)) {//tryparse and TryGetValue are faster than try-catch

            string[] tmp = languageArray[languageIndex];
            if (tmp != null && tmp.Length > 0) {
                string t = tmp[value];
                if (t != null) {
                    sRet = t;
                } else {
                    Debug.LogError("Could not find index: " + value + " in language: " + languageIndex);
                }
            } else {
                Debug.LogError("Could not find language: " + languageIndex);
            }
        } else {
            Debug.LogWarning("Could not find TID: " + tid + " index: " + value);
            // An unknown id returns the id itself; a known id in a language with no loaded column
            // returns Error.
            sRet = tid;
        }

        if ("NULL".Equals(sRet)) {
            sRet = tid + "-NULL";
        }

        // Upper-casing applies to the final result, fallback texts included.
        if (toUpper) {
            return sRet.ToUpper();
        }
        return sRet;
    }


    //---------------------------------- DEBUG METHODS ------------------------------------------
    public static void setCurrentLanguageIndex(int value) {
        int maxLength = Enum.GetNames(typeof(LANGUAGE)).Length;
        // Wraps around and skips EMPTY: past the last value gives 1, and below 1 gives the last
        // value.
        if (value >= maxLength) {
            value = 1;
        } else if (value < 1) {
            value = maxLength - 1;
        }
        CURRENT_LANGUAGE = (LANGUAGE)(byte)value;
    }
}
