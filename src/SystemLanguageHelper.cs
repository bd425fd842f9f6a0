/// <summary>
/// Converts a Unity SystemLanguage value into the short language code string used by the game. The
/// caller's defaultLanguage is returned for Unknown and for any enum value with no case.
/// </summary>
public class SystemLanguageHelper {
    /// <summary>
    /// The switch has no default branch, so every language without a case, such as one added to
    /// SystemLanguage later, returns defaultLanguage. Example: Spanish returns "es".
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage(UnityEngine.SystemLanguage lang, string defaultLanguage) {
		string ret = defaultLanguage;
		string defaultValue = defaultLanguage;
		switch(lang)
		{
			case UnityEngine.SystemLanguage.Arabic: ret ="ar"; break;
	        case UnityEngine.SystemLanguage.Afrikaans: ret = "af"; break;
	        case UnityEngine.SystemLanguage.Basque: ret = "eu"; break;
	        case UnityEngine.SystemLanguage.Belarusian: ret = "by"; break;
	        case UnityEngine.SystemLanguage.Bulgarian: ret =	"bg"; break;
	        case UnityEngine.SystemLanguage.Catalan: ret = "ca"; break;
	        // A single code is returned for Chinese, with no split by script or region.
	        case UnityEngine.SystemLanguage.Chinese: ret =	"zh"; break;
	        case UnityEngine.SystemLanguage.Czech: ret = "cs"; break;
	        case UnityEngine.SystemLanguage.Danish: ret = "da"; break;
	        case UnityEngine.SystemLanguage.Dutch: ret = "nl"; break;
	        case UnityEngine.SystemLanguage.English: ret = "en"; break;
	        case UnityEngine.SystemLanguage.Estonian: ret = "et"; break;
	        case UnityEngine.SystemLanguage.Faroese: ret = "fo"; break;
	        case UnityEngine.SystemLanguage.Finnish: ret =	"fi"; break;
	        case UnityEngine.SystemLanguage.French: ret = "fr"; break;
	        case UnityEngine.SystemLanguage.German: ret = "de"; break;
	        case UnityEngine.SystemLanguage.Greek: ret = "el"; break;
	        // Hebrew, Icelandic and Norwegian take the names of TextManager.LANGUAGE; the older
	        // code "in" is used for Indonesian, and "by" for Belarusian.
	        case UnityEngine.SystemLanguage.Hebrew: ret = "he"; break;
	        case UnityEngine.SystemLanguage.Hungarian: ret = "hu"; break;
	        case UnityEngine.SystemLanguage.Icelandic: ret = "island"; break;
	        case UnityEngine.SystemLanguage.Indonesian: ret = "in"; break;
	        case UnityEngine.SystemLanguage.Italian: ret = "it"; break;
	        case UnityEngine.SystemLanguage.Japanese: ret = "ja"; break;
	        case UnityEngine.SystemLanguage.Korean: ret = "ko"; break;
	        case UnityEngine.SystemLanguage.Latvian: ret = "lv"; break;
	        case UnityEngine.SystemLanguage.Lithuanian: ret =	"lt"; break;
	        case UnityEngine.SystemLanguage.Norwegian: ret = "nb"; break;
	        case UnityEngine.SystemLanguage.Polish: ret = "pl"; break;
	        case UnityEngine.SystemLanguage.Portuguese: ret =	"pt"; break;
	        case UnityEngine.SystemLanguage.Romanian: ret =	"ro"; break;
	        case UnityEngine.SystemLanguage.Russian: ret =	"ru"; break;
	        // The combined language gets the single code "sh".
	        case UnityEngine.SystemLanguage.SerboCroatian: ret =	"sh"; break;
	        case UnityEngine.SystemLanguage.Slovak: ret =	"sk"; break;
	        case UnityEngine.SystemLanguage.Slovenian: ret =	"sl"; break;
	        case UnityEngine.SystemLanguage.Spanish: ret =	"es"; break;
	        case UnityEngine.SystemLanguage.Swedish: ret =	"sv"; break;
	        case UnityEngine.SystemLanguage.Thai: ret =	"th"; break;
	        case UnityEngine.SystemLanguage.Turkish: ret =	"tr"; break;
	        case UnityEngine.SystemLanguage.Ukrainian: ret =	"uk"; break;
	        // Listed explicitly, but it gives the same result as an unlisted language.
	        case UnityEngine.SystemLanguage.Unknown: ret = defaultValue; break;
	        case UnityEngine.SystemLanguage.Vietnamese: ret =	"vi"; break;
		}
		
		return ret;
	}
}
