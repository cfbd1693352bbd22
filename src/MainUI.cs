using UnityEngine;

/// <summary>
/// The title screen: the setting page, the end (quit) panel and the start button to the Lobby.
/// </summary>
public class MainUI : MonoBehaviour
{
    public static MainUI instance = null;

    public SettingPage setting;
    public GameObject EndPanel;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        setting.Init();
    }

    public void OnClickBtnStart()
    {
        LoadSceneManager.instance.LoadScene(SceneName.Lobby);
    }

    public void OnClickBtnQuit()
    {
        Application.Quit();
    }
}
