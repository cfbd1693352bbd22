/// <summary>
/// What the player keeps in PlayerPrefs; SaveDataManager uses the member names, lowercased, as the
/// keys.
/// </summary>
public class PlayerSaveData
{
    public int ChapterClear;
    public bool AccessInfo;
    public bool RemoveAD;
    public bool DonatedBuy;
    public User.localUser localUser;
}
