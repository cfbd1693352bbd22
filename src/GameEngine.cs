using System.Collections;
using UnityEngine;

public class GameEngine : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine("StartGame");
    }

    private bool GameReadyCheck()
    {
        return Core.instance.GameStartReady;
    }

    private bool ActionEndCheck()
    {
        return BeginUI.instance.ActionEnd;
    }

    /// <summary>
    /// Without a BeginUI the game never loads the main scene from here. The logos play while Core
    /// boots, and the main scene loads once both are done.
    /// </summary>
    private IEnumerator StartGame()
    {
        if (BeginUI.instance == null)
        {
            yield break;
        }

        BeginUI.instance.StartAction();

        // Polls every frame until Core finishes all boot steps.
        yield return new WaitUntil(() =>
        {
            return GameReadyCheck() == true;
        });
        yield return new WaitUntil(ActionEndCheck);

        yield return StartCoroutine("LoadMainScene");
    }

    private IEnumerator LoadMainScene()
    {

        LoadSceneManager.instance.LoadSceneFirst(SceneName.Main, false);

        yield return null;
    }
}
