/*
 * Rolls the ending credits when enabled: hides InGameUI, scrolls RollUpObj up to EndPos, then
 * waits for a press before recording the chapter clear, reporting it and loading the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class EndingCredit : MonoBehaviour
{
    public GameObject RollUpObj;
    public GameObject EndTextObj;
    public float RollUpSpeed = 5f;
    public float EndPos = 56.3f;

    private void OnEnable()
    {
        // Each enable starts a new run of the sequence.
        StartCoroutine(LoopForRollUp());
    }

    IEnumerator LoopForRollUp()
    {
        InGameUI.instance.gameObject.SetActive(false);
        while (true)
        {
            // Moves up RollUpSpeed units per second of frame time, e.g. 5 × 0.02 s = 0.1 units a
            // step, keeping x and setting z to 0.
            RollUpObj.transform.localPosition = new Vector3(RollUpObj.transform.localPosition.x, RollUpObj.transform.localPosition.y + Time.deltaTime * RollUpSpeed, 0);
            if (RollUpObj.transform.localPosition.y >= EndPos)
                break;
            yield return new WaitForSeconds(0.01f);
        }
        while (true)
        {
            // Ends on any poll that finds the primary mouse button held.
            if (Input.GetMouseButton(0))
                break;
            yield return new WaitForSeconds(0.01f);
        }
        Core.instance.user.CurrentChapterClear = LoadSceneManager.instance.curChapter;
        ReportChapterClear(Core.instance.user.CurrentChapterClear);
        LoadSceneManager.instance.LoadScene(SceneName.Main, false);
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
