using UnityEngine;

/// <summary>
/// The in-game HUD: the main buttons, the back buttons, and the pages opened over a chapter (item
/// box, pause, hints, background, cut scene, the "was it fun?" page).
/// </summary>
public class InGameUI : MonoBehaviour
{
    public static InGameUI instance = null;

    public ItemBoxPage ItemBox;
    public AskFunPage FunPage;
    public BackGround background;
    public CutScene cutScene;
    public PausePage Pause;
    public HintListPage HintList;

    public GameObject MainButton;
    public GameObject BtnBack;
    public GameObject BackFromMinigame;
    public GameObject BuyInfo;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Init()
    {
        ItemBox.Init();
        HintList.Init();
        SetActiveBtnBack(false);
        SetActiveBtnBackFromMinigame(false);
    }

    public void SetActiveMainButton(bool value)
    {
        MainButton.SetActive(value);
    }

    public void SetActiveBtnBack(bool value)
    {
        BtnBack.SetActive(value);
    }

    public void SetActiveBtnBackFromMinigame(bool value)
    {
        BackFromMinigame.SetActive(value);
    }

    /// <summary>
    /// An answered page is not shown again.
    /// </summary>
    public void OpenFunPage()
    {
        if (!FunPage.IsAsked)
            FunPage.gameObject.SetActive(true);
    }

    public void OnClickBuyInfo()
    {
        BuyInfo.SetActive(true);
    }

    public bool CheckingActivePausePage()
    {
        return Pause.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A page opened from the pause page (the purchase info) stands over it.
    /// </summary>
    public bool CheckingUnderPausePage()
    {
        return BuyInfo.activeInHierarchy;
    }

    public bool CheckingActiveBtnBack()
    {
        return BtnBack.activeInHierarchy;
    }

    public bool CheckingActiveBtnBackFromMinigame()
    {
        return BackFromMinigame.activeInHierarchy;
    }

    public void OnClickBtnGoBack()
    {
        ChapterEngine.instance.OnClickGoBack();
    }

    public void OnClickBtnGoBackFromMini()
    {
        ChapterEngine.instance.OnClickUnActiveMiniGameScene();
    }
}
