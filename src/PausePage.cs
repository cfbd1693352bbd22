/*
 * Drives the in-game pause popup, which shows one panel at a time: pause menu, hint list, last
 * dialogue, go-to-title or go-to-lobby. Every state change goes through UpdateState, which first
 * runs Init to hide all panels and reset the back action. It then shows the chosen panel with a
 * title from the GameText table. The open buttons pause the game music, and closing saves
 * settings, resumes the music and sometimes shows an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PausePage : MonoBehaviour
{
    /// <summary>
    /// Buttons pass these values as ints, so reordering them changes which panel each button opens.
    /// </summary>
    public enum Pause
    {
        Pause,
        Hint,
        LastDialogue,
        Title,
        Lobby,
        None
    }

    public Pause curStep;

    public Text title;

    private GameScriptManager GSM;
    private string curLanguage;
    [SerializeField] private GameObject objPauseUI;
    [SerializeField] private GameObject objBack;
    [SerializeField] private GameObject objPause;
    [SerializeField] private GameObject objHint;
    [SerializeField] private GameObject objLastDialogue;
    [SerializeField] private GameObject objTitle;
    [SerializeField] private GameObject objLobby;
    [SerializeField] private GameObject btnInAppPurchaser;
    [SerializeField] private GameObject btnInAppPurchaser2;
    [SerializeField] private HintListPage hintList;

    private UnityAction btnBack;

    void Awake()
    {
        GSM = Core.instance.GSM;
        // The language is read once here, so titles use whatever language was current when the
        // page woke.
        curLanguage = Core.instance.option.CurrentLanguage();
    }

    public void Init()
    {
        title.text = string.Empty;
        objBack.SetActive(false);
        objPause.SetActive(false);
        objHint.SetActive(false);
        objLastDialogue.SetActive(false);
        objTitle.SetActive(false);
        objLobby.SetActive(false);
        // Both purchase buttons show only while the user has not removed ads.
        btnInAppPurchaser.SetActive(!Core.instance.user.CurrentRemoveAD);
        btnInAppPurchaser2.SetActive(!Core.instance.user.CurrentRemoveAD);
        btnBack = new UnityAction(BagicBtnBack);
        hintList.ResetHint();
    }

    public void UpdateState(int value)
    {
        Init();
        // Any value without a case, such as None or -1, leaves every panel hidden and the title
        // empty.
        switch ((Pause)value)
        {
            case Pause.Pause:

                title.text = GSM.GetValue<GameText, string>("pause", curLanguage);
                objPause.SetActive(true);
                InGameUI.instance.ItemBox.SetIsOpenItemBox(false);

                break;

            case Pause.Hint:

                title.text = GSM.GetValue<GameText, string>("hint", curLanguage);
                objBack.SetActive(true);
                objHint.SetActive(true);

                break;

            case Pause.LastDialogue:

                // The key is chapterName0 followed by the chapter number, so chapter 3 reads
                // chapterName03.
                title.text = GSM.GetValue<GameText, string>("chapterName0" + LoadSceneManager.instance.curChapter.ToString(), curLanguage);
                objBack.SetActive(true);
                objLastDialogue.SetActive(true);

                break;

            case Pause.Title:

                title.text = GSM.GetValue<GameText, string>("gotoTitle", curLanguage);
                objTitle.SetActive(true);

                break;

            case Pause.Lobby:

                title.text = GSM.GetValue<GameText, string>("gotoStageSelect", curLanguage);
                objLobby.SetActive(true);

                break;

            default:

                break;
        }
    }

    public void OnClickBtnPause()
    {
        SoundManager.instance.PauseGameBGM();
        objPauseUI.SetActive(true);
        UpdateState((int)Pause.Pause);
    }

    public void OnClickBtnHint()
    {
        SoundManager.instance.PauseGameBGM();
        objPauseUI.SetActive(true);
        UpdateState((int)Pause.Hint);
    }

    void BagicBtnBack()
    {
        UpdateState((int)Pause.Pause);
    }

    /// <summary>
    /// Init resets the back action to the default on every UpdateState, so a custom action must be
    /// set after the state change it belongs to. Passing null restores the return to the pause
    /// panel.
    /// </summary>
    public void SetBtnBack(UnityAction action = null)
    {
        if (action == null)
        {
            btnBack = new UnityAction(BagicBtnBack);
        }
        else
        {
            btnBack = action;
        }
    }

    public void OnClickBtnClosePausePop()
    {
        if (AbletoShowAD())
        {
            Core.instance.ADM.ShowInterstitialAd();
        }
        this.gameObject.SetActive(false);

        UpdateState((int)Pause.None);

        Core.instance.option.SaveSettingData();
        SoundManager.instance.ReplayGameBGM();
    }

    bool AbletoShowAD()
    {
        // Range with ints excludes the upper bound and picks 1 to 5, so an ad shows on about one
        // close in five.
        return UnityEngine.Random.Range(1, 6) == 1;
    }

    public void OnClickBtnBack()
    {
        btnBack.Invoke();
    }

    public void OnClickBtnTitle()
    {
        Core.instance.option.SaveSettingData();
        InGameUI.instance.background.BeginChapter();
        LoadSceneManager.instance.LoadScene(SceneName.Main, false);
    }

    public void OnClickBtnLobby()
    {
        Core.instance.option.SaveSettingData();
        InGameUI.instance.background.BeginChapter();
        LoadSceneManager.instance.LoadScene(SceneName.Lobby, false);
    }
}
