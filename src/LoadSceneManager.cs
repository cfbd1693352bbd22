/*
 * Drives scene changes. LoadScene, LoadSceneFirst and LoadChapter store the target scene and the
 * UI flag, toggle the banner ad, then switch to an intermediate Loading or FirstLoading scene.
 * ActivateLoadingScene then loads the stored target asynchronously while feeding progress to
 * LoadingUI, and records currentSceneName once the load finishes. Minigames load additively, and
 * their root object is registered with ChapterEngine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadSceneManager : MonoBehaviour {
	public static LoadSceneManager instance = null;

	public SceneName currentSceneName;
    private SceneName targetSceneName;
    private bool gameUICall = false;
    private string backgroundImage;

    public bool GameContinue = false;

    public int curChapter;

    void Awake()
	{
        if (instance == null)
		{
			instance = this;
		}
	}

	//InGame Scene Load
	public void LoadScene(SceneName nextSceneName, bool gameui = false)
    {
        // The banner ad is hidden for Main and shown for every other target.
        if(nextSceneName == SceneName.Main)
            Core.instance.ADM.HideBannerAD();
        else
            Core.instance.ADM.ShowBannerAd();

        targetSceneName = nextSceneName;
        gameUICall = gameui;
        SceneManager.LoadScene("Loading");
    }

    public void LoadSceneFirst(SceneName nextSceneName, bool gameui = false)
    {
        if (nextSceneName == SceneName.Main)
            Core.instance.ADM.HideBannerAD();
        else
            Core.instance.ADM.ShowBannerAd();

        targetSceneName = nextSceneName;
        gameUICall = gameui;
        SceneManager.LoadScene("FirstLoading");
    }

    //InGame Scene Load
    public void LoadChapter(int chapter)
    {
        //DB에 저장된 실제 chapter로 연산처리용
        curChapter = chapter;

        string chapterName = "Chapter_" + chapter.ToString();

        Core.instance.RM.LoadGameScript(chapterName);
        Core.instance.RM.LoadSoundResource(chapterName);

        // Enum.Parse throws if no SceneName member matches; chapter 7 needs a member named
        // Chapter_7.
        targetSceneName = (SceneName)System.Enum.Parse(typeof(SceneName), chapterName);
        gameUICall = true;
        SceneManager.LoadScene("Loading");

        // LoadChapter clears GameContinue, so LoadChapterContinue has to set it after the call.
        GameContinue = false;
    }

    public void LoadChapter4Again()
    {
        currentSceneName = SceneName.Chapter_4;
        curChapter = 4;

        string chapterName = "Chapter_" + curChapter.ToString();

        Core.instance.RM.LoadGameScript(chapterName);
        Core.instance.RM.LoadSoundResource(chapterName);

        // Loads the chapter scene directly without the Loading scene, having already set
        // currentSceneName.
        SceneManager.LoadScene(chapterName);
    }

    //게임 세이브 파일에 따른 이어 플레이
    public void LoadChapterContinue(int chapter)
    {
        LoadChapter(chapter);
        GameContinue = true;
    }

    //InGame MiniGame Scene Load
    public void LoadMinigameScene(string sceneName)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        StartCoroutine(OperationMinigame(op, sceneName));
    }

    IEnumerator OperationMinigame(AsyncOperation op, string sceneName)
    {
        yield return new WaitUntil(() => op.isDone);

        // Only a root object named exactly like the scene is registered; a scene without one
        // registers nothing.
        GameObject[] rootObjs = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();
        for (int i = 0; i < rootObjs.Length; i++)
        {
            if (rootObjs[i].name == sceneName)
            {
                ChapterEngine.instance.AddMiniGameSceneList(rootObjs[i]);
                break;
            }
        }
    }
    
    public void ActivateLoadingScene()
    {
        // When the target already is the current scene, no load starts, but the UI flag is still
        // applied.
        if (currentSceneName != targetSceneName)
        {
            StartCoroutine("OperateLoading", targetSceneName);
        }
        SetInGameUI(gameUICall);
    }

    IEnumerator OperateLoading(SceneName sceneName)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName.ToString());
        // With activation held back, progress stops at 0.9, so that value marks loading as done,
        // and the switch waits for LoadingUI.LoadingComplete.
        op.allowSceneActivation = false;

        float elapsedTime = 0;

        while (op.isDone == false)
        {
            yield return null;

            elapsedTime += Time.deltaTime;
            if (op.progress >= 0.9f)
            {
                LoadingUI.instance.SetLoadingGage(1, elapsedTime);

                if(LoadingUI.instance.LoadingComplete())
                {
                    op.allowSceneActivation = true;
                }
            }
            else
            {
                LoadingUI.instance.SetLoadingGage(op.progress, elapsedTime);
                if(LoadingUI.instance.OffsetTimeCheck(op.progress))
                {
                    // The timer restarts whenever OffsetTimeCheck returns true for the current
                    // progress.
                    elapsedTime = 0;
                }
            }
        }

        // Reads the field rather than the parameter, so a target changed mid-load is what gets
        // recorded.
        currentSceneName = targetSceneName;
        yield return null;
    }

    public bool IsInGameScene()
    {
        // None, Main and Lobby count as outside the game; every other SceneName counts as in game.
        if(currentSceneName == SceneName.None || currentSceneName == SceneName.Main || currentSceneName == SceneName.Lobby)
        {
            return false;
        }
        return true;
    }

    public void SetInGameUI(bool value)
    {
        // Each UI object is toggled only when its singleton instance is set.
        if (InGameUI.instance != null)
            InGameUI.instance.gameObject.SetActive(value);
        if (DialogueBoxManager.instance != null)
            DialogueBoxManager.instance.gameObject.SetActive(value);
        if (EffectUI.instance != null)
            EffectUI.instance.gameObject.SetActive(value);
    }

    public void LoadSceneMain()
    {
        targetSceneName = SceneName.Main;
        // Sets currentSceneName up front and loads synchronously, skipping the Loading scene.
        currentSceneName = targetSceneName;
        SceneManager.LoadScene(targetSceneName.ToString());
    }

    //씬 로드간 딜레이 추가
    public IEnumerator CorutineSceneLoad(int chapNum)
    {
        yield return new WaitForSeconds(0.5f);
        LoadChapter(chapNum);
    }

    public void StartCorutineLoadScene(int ChapNum)
    {
        StartCoroutine(CorutineSceneLoad(ChapNum));
    }
}
