using System.Collections;
using System.Text;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs in to the games service and keeps the chapter progress in the player's saved game.
/// </summary>
public class GooglePlayGamesManager : MonoBehaviour
{
    public static GooglePlayGamesManager instance = null;

    const string saveName = "GoogleSaveData";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Init()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("GPGS Login : " + success);
            if (success)
                StartCoroutine(LoginUser());
        });
    }

    /// <summary>
    /// The sign-in may answer before or after Core builds the user, so the user is waited for;
    /// then it is Login and its cloud progress is read back.
    /// </summary>
    IEnumerator LoginUser()
    {
        yield return new WaitUntil(() => Core.instance.user != null);
        Core.instance.user.UserState = User.localUser.Login;
        Core.instance.user.UpdateLoginData();
    }

    public void SaveToCloud(string description, GoogleSaveData data)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
        PlayGamesPlatform.Instance.SavedGame.Save(saveName, description, bytes, success => Debug.Log("GPGS Save : " + success));
    }

    /// <summary>
    /// The chapter clear read back goes through User, which keeps the higher of the two.
    /// </summary>
    public void LoadFromCloud()
    {
        PlayGamesPlatform.Instance.SavedGame.Load(saveName, (success, bytes) =>
        {
            if (!success)
                return;

            GoogleSaveData data = JsonUtility.FromJson<GoogleSaveData>(Encoding.UTF8.GetString(bytes));
            Core.instance.user.CurrentChapterClear = data.ChapterClear;
        });
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
        Core.instance.user.UserState = User.localUser.Guest;
    }
}
