/*
 * Persists player progress and purchase flags to PlayerPrefs and mirrors chapter progress to cloud
 * storage through Core.instance.GPGSM. Keys are built from PlayerSaveData member names
 * lower-cased, so a key reads like "chapterclear", apart from the fixed "RecordResult" key. Each
 * setter calls PlayerPrefs.Save straight away, and each getter falls back to a default (-1, false
 * or FirstAccess) when its key is missing.
 */
using UnityEngine;
using System;

public class SaveDataManager
{
    public static SaveDataManager instance = null;

    public SaveDataManager()
    {
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    /// <summary>
    /// Writes the value locally first, then sends a GoogleSaveData holding only ChapterClear to the
    /// cloud.
    /// </summary>
    public void SaveChapterClear(int value)
    {
        SetChapterClearDataToPlayerPrefs(value);
        GoogleSaveData data = new GoogleSaveData { ChapterClear = value };
        SaveDataToGoogleCloud(data);
    }

    public void InitializeData()
    {
        // User.InitializeUserData ends up calling SaveChapterClear(-1), which writes the chapter
        // key; the delete below then removes that key, so later reads return -1 through the
        // missing-key path. The RemoveAD, DonatedBuy and localUser keys are left in place.
        Core.instance.user.InitializeUserData();

        PlayerPrefs.DeleteKey(nameof(PlayerSaveData.ChapterClear).ToLower());
        PlayerPrefs.DeleteKey(nameof(PlayerSaveData.AccessInfo).ToLower());
        PlayerPrefs.DeleteKey("RecordResult");

        PlayerPrefs.Save();
    }

    private void SaveDataToGoogleCloud(GoogleSaveData data)
    {
        // The cloud metadata is just the chapter number as text, e.g. 3 becomes "3".
        string cloud_meta_data = $"{data.ChapterClear.ToString()}";
        Core.instance.GPGSM.SaveToCloud(cloud_meta_data, data);
    }

    public void GetDataFromGoogleCloud()
    {
        Core.instance.GPGSM.LoadFromCloud();
    }

    private void SetChapterClearDataToPlayerPrefs(int value)
    {
        PlayerPrefs.SetInt(nameof(PlayerSaveData.ChapterClear).ToLower(), value);
        PlayerPrefs.Save();
    }

    public int GetChapterClearFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey(nameof(PlayerSaveData.ChapterClear).ToLower()))
        {
            return PlayerPrefs.GetInt(nameof(PlayerSaveData.ChapterClear).ToLower());
        }

        // -1 means no chapter record, matching the GoogleSaveData default.
        return -1;
    }

    public void SetRemoveADDataToPlayerPrefs(bool value)
    {
        PlayerPrefs.SetString(nameof(PlayerSaveData.RemoveAD).ToLower(), value.ToString());
        PlayerPrefs.Save();
    }

    public void SetDonatedBuyDataToPlayerPrefs(bool value)
    {
        PlayerPrefs.SetString(nameof(PlayerSaveData.DonatedBuy).ToLower(), value.ToString());
        PlayerPrefs.Save();
    }

    public bool GetRemoveADFromPlayerPrefs()
    {
        bool value = false;
        if (PlayerPrefs.HasKey(nameof(PlayerSaveData.RemoveAD).ToLower()))
        {
            try
            {
                // Booleans are stored as bool.ToString text ("True" or "False"); any text
                // Convert.ToBoolean rejects reads as false instead of throwing.
                value = Convert.ToBoolean(PlayerPrefs.GetString(nameof(PlayerSaveData.RemoveAD).ToLower()));
            }
            catch
            {
                value = false;
            }
        }
        return value;
    }

    public bool GetDonatedBuyDataFromPlayerPrefs()
    {
        bool value = false;
        if (PlayerPrefs.HasKey(nameof(PlayerSaveData.DonatedBuy).ToLower()))
        {
            try
            {
                value = Convert.ToBoolean(PlayerPrefs.GetString(nameof(PlayerSaveData.DonatedBuy).ToLower()));
            }
            catch
            {
                value = false;
            }
        }
        return value;
    }

    public void SetAccessInfoFromPlayerPrefs()
    {
        PlayerPrefs.SetInt(nameof(PlayerSaveData.AccessInfo).ToLower(), 1);
        PlayerPrefs.Save();
    }

    public bool CheckingFirstAccess()
    {
        // Reports first access until SetAccessInfoFromPlayerPrefs has written the key; the stored
        // value itself is never read.
        if (PlayerPrefs.HasKey(nameof(PlayerSaveData.AccessInfo).ToLower()))
            return false;

        return true;
    }

    public void SetLocalUser(User.localUser localUser)
    {
        Debug.Log(localUser);
        PlayerPrefs.SetString(nameof(PlayerSaveData.localUser).ToLower(), localUser.ToString());
        PlayerPrefs.Save();
    }

    public User.localUser GetLocalUser()
    {
        // The enum is stored by member name, e.g. "Guest", and parsed back by name.
        if (PlayerPrefs.HasKey(nameof(PlayerSaveData.localUser).ToLower()))
            return (User.localUser)Enum.Parse(typeof(User.localUser), PlayerPrefs.GetString(nameof(PlayerSaveData.localUser).ToLower()));
        else
            return User.localUser.FirstAccess;
    }

    public void RecordChapter4Result(bool value)
    {
        PlayerPrefs.SetString("RecordResult", value.ToString());
        PlayerPrefs.Save();
    }

    public void DeleteChapter4ResultRecord()
    {
        PlayerPrefs.DeleteKey("RecordResult");
        PlayerPrefs.Save();
    }

}
public class GoogleSaveData
{
    public int ChapterClear;

    public GoogleSaveData()
    {
        ChapterClear = -1;
    }
}
