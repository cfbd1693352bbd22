/*
 * Holds the current language as the nested SystemLanguage enum and publishes itself from Awake.
 * setCurLanguage derives that language from the device setting, and SetCurLanguage sets it
 * directly. EnumToString turns the value into a three-letter code.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    private static LanguageManager instance = null;
    /// <summary>
    /// It returns whatever Awake last assigned, so it is null until some instance has run Awake.
    /// </summary>
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
            }
            return instance;
        }
    }

    /// <summary>
    /// Inside this class the name SystemLanguage resolves to the nested enum, not Unity's, so this
    /// field holds the nested type.
    /// </summary>
    public SystemLanguage curLanguage;

    void Awake()
    {
        instance = this;
    }

    void SystemLanguageToEnum()
    {
        // Unity's device language is compared by name. Only Korean is kept and every other device
        // language becomes English, so a Japanese device still gets "Eng" from EnumToString.
        switch (Application.systemLanguage.ToString())
        {
            default:
                curLanguage = SystemLanguage.English;
                break;
            case "Korean":
                curLanguage = SystemLanguage.Korean;
                break;
            case "English":
                curLanguage = SystemLanguage.English;
                break;
        }
    }

    // enum to string
    public string EnumToString()
    {
        // "Jap" and "Cha" can only come from a value set through SetCurLanguage; all unlisted
        // languages map to "Eng".
        switch (curLanguage)
        {
            case SystemLanguage.Korean:
                return "Kor";
            case SystemLanguage.English:
                return "Eng";
            case SystemLanguage.Japanese:
                return "Jap";
            case SystemLanguage.Chinese:
                return "Cha";
            default:
                return "Eng";
        }
            
    }

    public void SetCurLanguage(SystemLanguage setLanguage)
    {
        curLanguage = setLanguage;
    }
    public void setCurLanguage()
    {
        SystemLanguageToEnum();
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Hugarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        Unknown = 40,
    }
}
