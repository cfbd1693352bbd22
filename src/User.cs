/*
 * Holds the player's progress, purchase flags and login state in memory, loading them from
 * SaveDataManager on construction and writing each change back through it. It also carries the
 * name of the currently selected object and an inventory manager reference.
 */
using UnityEngine;

public class User
{
    private SaveDataManager SDM;

    public enum localUser { FirstAccess, Login, Guest}

    private int currentChapterClear;
    private bool currentRemoveAD;
    private bool donatedBuy;

    public User(SaveDataManager sdm)
    {
        SDM = sdm;
        currentChapterClear = -1;
        currentRemoveAD = SDM.GetRemoveADFromPlayerPrefs();
        donatedBuy = SDM.GetDonatedBuyDataFromPlayerPrefs();
        currentChapterClear = SDM.GetChapterClearFromPlayerPrefs();
        userstate = SDM.GetLocalUser();
    }

    private localUser userstate;
    public localUser UserState
    {
        get { return userstate; }
        set
        {
            // The new state is persisted before the field changes.
            SDM.SetLocalUser(value);
            userstate = value;
        }
    }

    InventoryManager IM;

    public string currentSelectObject;

    public int CurrentChapterClear
    {
        get { return currentChapterClear; }
        set
        {
            // Values outside -1 to 7 are ignored, and progress only rises: with 3 stored, setting
            // 2 keeps 3 yet still saves 3 locally and to the cloud.
            if (value < -1 || value > 7)
                return;

            if (value > currentChapterClear)
                currentChapterClear = value;

            SDM.SaveChapterClear(currentChapterClear);
        }
    }

    public bool CurrentRemoveAD
    {
        get { return currentRemoveAD; }
        set
        {
            currentRemoveAD = value;
            SDM.SetRemoveADDataToPlayerPrefs(value);
        }
    }

    public bool DonatedBuy
    {
        get { return donatedBuy; }
        set
        {
            donatedBuy = value;
            SDM.SetDonatedBuyDataToPlayerPrefs(value);
        }
    }

    public void UpdateLoginData()
    {
        SDM.GetDataFromGoogleCloud();
    }

    public void SetInventoryManager(InventoryManager im)
    {
        if (IM == null)
            IM = im;
    }

    public InventoryManager GetInventoryManager()
    {
        return IM;
    }

    public void InitializeUserData()
    {
        // Setting -2 first lets the setter's only-rises rule accept -1, so -1 is stored and saved.
        currentChapterClear = -2;
        CurrentChapterClear = -1;
    }
}
