/*
 * Keeps the player's sound and language settings as one comma-separated line in a file. The
 * constructor loads that file. When there is no file, it picks the language from the device's
 * system language and records that language through Core. SaveSettingData writes the three fields
 * in the same order LoadSettingData parses them. SetOptionFromSetting pushes the two sound
 * switches to SoundManager.
 */
using JsonFx.Json;
using System;
using System.IO;
using UnityEngine;

public class Option
{
    [Serializable]
    public class SettingData
    {
        public bool isOnBgm;
        public bool isOnEfx;
        public Language language;

        public SettingData(bool _isOnBgm = true, bool _isOnEfx = true, Language _language = Language.Eng)
        {
            this.isOnBgm = _isOnBgm;
            this.isOnEfx = _isOnEfx;
            this.language = _language;
        }
    }

    static string saveFileName = "Setting.ini";
    public SettingData currentSetting;

    public Option()
    {
        currentSetting = LoadSettingData();
    }

    public void SaveSettingData()
    {
        // The format is "isOnBgm,isOnEfx,language", for example "True,False,Kor". LoadSettingData
        // splits on commas in this order.
        string Data = string.Format(
            "{0},{1},{2}",
            currentSetting.isOnBgm.ToString(), currentSetting.isOnEfx.ToString(), currentSetting.language.ToString());
        WriteStringToFile(Data, saveFileName);
    }

    public SettingData LoadSettingData()
    {
        SettingData info = new SettingData(true, true, Language.Eng);
        string Data = string.Empty;

        Data = ReadStringFromFile(saveFileName);
        // Null comes from a missing file, or from a file with no lines, since ReadLine returns
        // null at the end of the stream.
        if (Data == null)
        {
            Language language = DefaultLanguageOption();
            return new SettingData(true, true, language);
        }

        string[] datas = Data.Split(',');

        // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString wrote. A
        // malformed line throws here.
        info.isOnBgm = Convert.ToBoolean(datas[0]);
        info.isOnEfx = Convert.ToBoolean(datas[1]);
        info.language = (Language)Enum.Parse(typeof(Language), datas[2]);

        if (Core.instance.IsSavedDevice())
        {
            // If the current system language differs from the one Core saved earlier, the stored
            // language is replaced by the default for the new system language.
            if (Application.systemLanguage != (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Core.instance.GetDeviceLanguage()))
            {
                info.language = DefaultLanguageOption();
            }
        }

        return info;
    }

    public void SetOptionFromSetting()
    {
        SoundManager.instance.SwitchGameBGM(currentSetting.isOnBgm);
        SoundManager.instance.SwitchGameEFX(currentSetting.isOnEfx);
    }

    public string CurrentLanguage()
    {
        return currentSetting.language.ToString();
    }

    public void SetCurrentLanguage(Language language)
    {
        currentSetting.language = language;
    }

    private void WriteStringToFile(string str, string filename)
    {
        string path = PathForDocumentsFile(filename);                               // Get documents path
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);  // Open the file
        StreamWriter sw = new StreamWriter(file);                                   // Create a stream
        // WriteLine adds a line break. ReadStringFromFile reads only the first line, so the break
        // is dropped on load.
        sw.WriteLine(str);                                                          // Write the line

        sw.Close();
        file.Close();
    }

    private string ReadStringFromFile(string filename)
    {
        string path = PathForDocumentsFile(filename);
        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);    // Open the file
            StreamReader sr = new StreamReader(file);                                   // Create a stream
            string info = null;                                                     //읽어서 string

            info = sr.ReadLine();                                                   //첫줄을 읽는다

            sr.Close();
            file.Close();
            return info;                                                            //리턴
        }
        else    //파일이 없을 경우 null
        {
            return null;
        }
    }

    private string PathForDocumentsFile(string filename)
    {
        string path = Application.persistentDataPath;
        // Drops the last path segment, so "/a/b/c" becomes "/a/b" and the file sits in the parent
        // of persistentDataPath.
        path = path.Substring(0, path.LastIndexOf('/'));

        return Path.Combine(path, filename);
    }

    private Language DefaultLanguageOption()
    {
        // Records the system language through Core every time a default is chosen. LoadSettingData
        // later compares against this saved value.
        Core.instance.SaveDeviceLanguage(Application.systemLanguage.ToString());
        switch (Application.systemLanguage)
        {
            // Korean maps to Kor; every other system language falls through to Eng.
            case SystemLanguage.Korean:
                return Language.Kor;
            case SystemLanguage.English:
            default:
                return Language.Eng;
        }
    }
}
