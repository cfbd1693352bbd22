using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chapter select screen: the continue-or-new question, the donation panel, the purchase info
/// and the under-construction notice.
/// </summary>
public class LobbyUI : MonoBehaviour
{
    public static LobbyUI instance = null;

    public Button btnContinue;
    public Button btnNew;
    public GameObject UIContinueOrNew;
    public GameObject DonatePanel;
    public GameObject BuyInfo;
    public GameObject Construction;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void OnClickBtnConstruction()
    {
        Construction.SetActive(true);
    }
}
