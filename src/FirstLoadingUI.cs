/*
 * Loads the BeforeLoad scene asynchronously with activation held back, animating LoadingGage
 * toward the real progress and allowing activation only once the gage reaches full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FirstLoadingUI : MonoBehaviour
{
    public Image LoadingGage;
    public static FirstLoadingUI instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        LoadingGage.fillAmount = 0;
        StartCoroutine(OperateLoading(SceneName.BeforeLoad));
    }
    public void ActivateLoading()
    {
        LoadSceneManager.instance.ActivateLoadingScene();
    }
    public void SetLoadingGage(float progress, float time)
    {
        // Mathf.Lerp clamps time to 0..1: fill 0.4, progress 1, time 0.5 gives 0.7; time 1 or more
        // gives progress.
        LoadingGage.fillAmount = Mathf.Lerp(LoadingGage.fillAmount, progress, time);
    }

    public bool LoadingComplete()
    {
        if (LoadingGage.fillAmount >= 1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool OffsetTimeCheck(float progress)
    {
        if (LoadingGage.fillAmount >= progress)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator OperateLoading(SceneName sceneName)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName.ToString());
        op.allowSceneActivation = false;

        float elapsedTime = 0f;

        while (!op.isDone)
        {
            // 게임 로딩
            yield return null;

            // 시간 측정
            elapsedTime += Time.deltaTime;

            // With activation held, Unity's progress stops at 0.9 and isDone stays false, so this
            // branch finishes the gage and releases the scene.
            if (op.progress >= 0.9f)
            {
                // Slowly fill the gage. -> lerp
                // Loading Complete
                SetLoadingGage(1f, elapsedTime);
                // elapsedTime is not reset in this branch, so once it reaches 1 the lerp yields
                // exactly 1 and this check passes.
                if (LoadingComplete() == true)
                {
                    op.allowSceneActivation = true;
                }
            }
            else
            {
                // Real Loading 은 항상 Gage 보다 빠르다.
                SetLoadingGage(op.progress, elapsedTime);

                // Restarts the lerp timing each time the gage catches up with the real progress.
                if (OffsetTimeCheck(op.progress) == true)
                {
                    // 리셋.
                    elapsedTime = 0f;
                }
            }
        }
        yield return null;
    }
}
