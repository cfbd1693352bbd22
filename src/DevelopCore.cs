/*
 * Boots the game from a scene. Unless a Core already exists, it spawns the Core prefab and waits
 * until Core reports GameStartReady. It then spawns the in-game UI, dialogue and effect UI prefabs
 * under this object and loads the chapter's script and sounds. Each step nudges the BeginUI
 * loading bar when one exists and yields so the bar can redraw. IsLoaded is set at the very end as
 * the signal that startup has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevelopCore : MonoBehaviour
{
    #region Prefab
    public GameObject prefabCore;                   // 핵심
    #endregion

    public GameObject prefabInGameUI;
    public GameObject prefabEffectUI;
    public GameObject prefabDialogue;

    public string chapterName;
    public GameInputType inputType = GameInputType.Default;

    public bool IsDevelop = true;
    public bool IsLoaded = false;

    #region func
    void Start()
    {
        // An existing Core means the game is already booted, so this extra boot object destroys
        // itself.
        if (Core.instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        StartCoroutine(Init());
    }

    IEnumerator LoadFirstLoadingScene()
    {
        LoadSceneManager.instance.LoadScene(SceneName.FirstLoading, false);
        yield return null;
    }

    public void StartGame()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        GameObject objCore = Instantiate(prefabCore, transform);
        // Each progress step raises the bar target and waits for the end of the frame plus one
        // more frame, so the loading bar is redrawn between heavy instantiations.
        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }
        Core.instance.InputType = inputType;
        Core.instance.Init();

        yield return new WaitUntil(() => Core.instance.GameStartReady);

        GameObject objInGameUI = Instantiate(prefabInGameUI, transform);
        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }

        GameObject objDialogue = Instantiate(prefabDialogue, transform);
        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }

        GameObject objEffectUI = Instantiate(prefabEffectUI, transform);
        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }

        // The effect UI stays active only when IsDevelop is true.
        objEffectUI.SetActive(IsDevelop);

        if (!string.IsNullOrEmpty(chapterName))
            Core.instance.RM.LoadGameScript(chapterName);

        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }

        if (!string.IsNullOrEmpty(chapterName))
            Core.instance.RM.LoadSoundResource(chapterName);

        if (BeginUI.instance != null) { BeginUI.instance.DelayedProgress(0.03f); yield return new WaitForEndOfFrame(); yield return null; }

        Core.instance.input.InGameInputSet(true);

        // Uses BeginUI without a null check, so this line needs a BeginUI to exist. The boot steps
        // raise the bar's target to 13 x 0.03 = 0.39, which the bar eases toward.
        yield return new WaitUntil(() => BeginUI.instance.FakeLoading.fillAmount >= 0.38f);

        if (IsDevelop && chapterName != string.Empty)
        {
            // The chapter name must hold a number after its first underscore and must match a
            // SceneName member. For example, "Chapter_2" gives chapter 2. Otherwise Convert or
            // Enum.Parse throws.
            int chapterNumber = System.Convert.ToInt32(chapterName.Split('_')[1]);
            LoadSceneManager.instance.currentSceneName = (SceneName)System.Enum.Parse(typeof(SceneName), chapterName);
            LoadSceneManager.instance.curChapter = chapterNumber;
        }

        InGameUI.instance.Init();
        // Set after InGameUI.Init, so code that waits on IsLoaded sees the UI already initialized.
        IsLoaded = true;
    }
    #endregion
}
