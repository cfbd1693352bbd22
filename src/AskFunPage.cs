/*
 * Shows an end-of-chapter prompt whose buttons set IsAsked, some also opening a store page or mail
 * draft through a FeedbackInvoker on the same GameObject; EndChapterAsked waits for that flag,
 * then records the chapter clear, reports it and returns to the lobby.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;

public class AskFunPage : MonoBehaviour
{
    public GameObject Fun;
    public GameObject NoFun;
    public GameObject Ask;
    public GameObject Panel;
    public bool IsAsked = false;

    public void Init()
    {
        Fun.SetActive(false);
        NoFun.SetActive(false);
        Ask.SetActive(false);
    }

    public void OnClickFun()
    {
        Init();
        Fun.SetActive(true);
    }

    public void OnClickNoFun()
    {
        Init();
        NoFun.SetActive(true);
    }

    void Start()
    {
        // A saved "ReviewGo" of 1 marks the prompt as already answered, so the wait can end at its
        // first poll.
        if (PlayerPrefs.HasKey("ReviewGo")&& PlayerPrefs.GetInt("ReviewGo") ==1)
            IsAsked = true;
    }

    public void OnClickReviewGo()
    {
        gameObject.GetComponent<FeedbackInvoker>().SendReview();
        // Persisted so later sessions skip the wait; the other buttons set IsAsked only for this
        // session.
        PlayerPrefs.SetInt("ReviewGo", 1);
        IsAsked = true;
    }
    public void OnClickNoReviewGo()
    {
        IsAsked = true;
    }
    public void OnClickMailGo()
    {
        gameObject.GetComponent<FeedbackInvoker>().SendEmail();
        IsAsked = true;
    }
    public void OnClickNoMailwGo()
    {
        IsAsked = true;
    }

    public void EndChapterAsked()
    {
        StartCoroutine(WaitAskFun());
    }

    IEnumerator WaitAskFun()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            // Checks, every 0.1 s, the flag on the page held by InGameUI.instance.FunPage.
            if (InGameUI.instance.FunPage.IsAsked)
                break;
        }
        
        // Marks the chapter currently held by LoadSceneManager as cleared.
        Core.instance.user.CurrentChapterClear = LoadSceneManager.instance.curChapter;
        ReportChapterClear(Core.instance.user.CurrentChapterClear);
        LoadSceneManager.instance.LoadScene(SceneName.Lobby, false);
        gameObject.SetActive(false);
    }

    public void ReportChapterClear(int ChaterNum)
    {

        string eventName = "chapter_Clear";

        Analytics.CustomEvent(eventName, new System.Collections.Generic.Dictionary<string, object>
         {
             {  "Chapter", ChaterNum },
            {"time_elapsed",Time.timeSinceLevelLoad }
         });

    }
}
