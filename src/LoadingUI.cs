/// <summary>
/// The Loading scene's gauge: FirstLoadingUI's gauge, which on start asks LoadSceneManager to load
/// the scene it stored.
/// </summary>
public class LoadingUI : FirstLoadingUI
{
    void Start()
    {
        LoadingGage.fillAmount = 0;
        ActivateLoading();
    }
}
