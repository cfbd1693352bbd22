/*
 * Drives the settings popup, showing one panel at a time for settings, language, game info, data
 * reset, logout, permissions, purchase info or the reset notice. Init caches the script tables and
 * language and hides the popup. Each panel change then passes through OnClickBtnState, which hides
 * everything with Initialize before showing the chosen panel and its GameText title. Language
 * choice, data reset and logout hand off to Core's option, SDM and GPGSM objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPage : MonoBehaviour
{
    /// <summary>
    /// Buttons pass these values as ints, and None sits between Logout and Permission, so
    /// reordering the values changes what each button opens.
    /// </summary>
    public enum Setting
    {
        Setting,
        Language,
        GameInfo,
        Initialize,
        Logout,
        None,
        Permission,
        BuyInfo,
        NoticeDataRest
    }

    public Text title;

    private GameScriptManager GSM;
    private string curLanguage;
    [SerializeField] private GameObject objSettingUI;
    [SerializeField] private GameObject objBack;
    [SerializeField] private GameObject objSetting;
    [SerializeField] private GameObject objLanguage;
    [SerializeField] private GameObject objGameInfo;
    [SerializeField] private GameObject objInitialize;
    [SerializeField] private GameObject objLogout;
    [SerializeField] private GameObject objPermssion;
    [SerializeField] private GameObject objBuyInfo;
    [SerializeField] private GameObject PurchaserButton;
    [SerializeField] private GameObject objNoticeDataReset;

    public void Init()
    {
        GSM = Core.instance.GSM;
        curLanguage = Core.instance.option.CurrentLanguage();
        // Only the popup is hidden here; panel states are set each time it opens.
        objSettingUI.SetActive(false);
    }

    /// <summary>
    /// Unlike Init, this hides every panel and clears the title but leaves the popup itself open.
    /// </summary>
    void Initialize()
    {
        title.text = string.Empty;
        objBack.SetActive(false);
        objSetting.SetActive(false);
        objLanguage.SetActive(false);
        objGameInfo.SetActive(false);
        objInitialize.SetActive(false);
        objLogout.SetActive(false);
        objPermssion.SetActive(false);
        objBuyInfo.SetActive(false);
        objNoticeDataReset.SetActive(false);
        // The purchase button shows only while ads have not been removed.
        PurchaserButton.SetActive(!Core.instance.user.CurrentRemoveAD);
    }

    public void OnClickBtnState(int value)
    {
        Initialize();
        switch ((Setting)value)
        {
            case Setting.Setting:

                title.text = GSM.GetValue<GameText, string>("setting", curLanguage);
                objSetting.SetActive(true);

                break;

            case Setting.Language:

                title.text = GSM.GetValue<GameText, string>("language", curLanguage);
                objBack.SetActive(true);
                objLanguage.SetActive(true);

                break;

            case Setting.GameInfo:

                title.text = GSM.GetValue<GameText, string>("gameInfo", curLanguage);
                objBack.SetActive(true);
                objGameInfo.SetActive(true);

                break;

            case Setting.Initialize:

                title.text = GSM.GetValue<GameText, string>("deleteData", curLanguage);
                objInitialize.SetActive(true);

                break;

            case Setting.Logout:

                title.text = GSM.GetValue<GameText, string>("logout", curLanguage);
                objLogout.SetActive(true);

                break;

            case Setting.Permission:

                title.text = GSM.GetValue<GameText, string>("permission", curLanguage);
                objPermssion.SetActive(true);

                break;

            case Setting.BuyInfo:
                title.text = GSM.GetValue<GameText, string>("buyInfo", curLanguage);
                objBuyInfo.SetActive(true);

                break;
            case Setting.NoticeDataRest:
                // The reset confirmation and the reset notice share the deleteData title.
                title.text = GSM.GetValue<GameText, string>("deleteData", curLanguage);
                objNoticeDataReset.SetActive(true);
                break;

            default:

                break;
        }
    }

    public void OnClickBtnSetting()
    {
        objSettingUI.SetActive(true);
        OnClickBtnState((int)Setting.Setting);
    }

    //설정 팝업창 닫기
    public void OnClickBtnCloseSettingPop()
    {
        this.gameObject.SetActive(false);
        Core.instance.option.SaveSettingData();
        // -1 matches no case, so every panel is left hidden for the next opening.
        OnClickBtnState(-1);
    }

    //뒤로가기 버튼
    public void OnClickBtnBack()
    {
        OnClickBtnState((int)Setting.Setting);
    }

    //언어 선택
    public void OnClickBtnLanguage(int value)
    {
        // The new language is saved first, and then the main scene is reloaded.
        Core.instance.option.SetCurrentLanguage((Language)value);
        Core.instance.option.SaveSettingData();
        LoadSceneManager.instance.LoadSceneMain();
    }

    public void OnClickBtnInitalize()
    {
        // Data is wiped first, and then the notice panel replaces the confirmation.
        Core.instance.SDM.InitializeData();
        OnClickBtnState((int)Setting.NoticeDataRest);
    }

    public void OnClickBtnLogout()
    {
        Core.instance.GPGSM.Logout();
    }
}
