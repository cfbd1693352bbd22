/*
 * Builds and refreshes the hint list, with one button per hint key from the script tables and only
 * the current chapter's hints shown. Init creates the buttons on its first call and on later calls
 * only re-filters them. ResetHint relabels them in the current language and returns from an open
 * hint to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class HintListPage : MonoBehaviour
{
    public GameObject prefabHintList;
    public Transform parent;
    public GameObject HintList;
    public List<HintListButton> hintBtns;
    public HintContent hintContent;
    public ImgHintContent ImgHintContent;

    GameScriptManager GSM { get { return Core.instance.GSM; } }
    string curLanguage { get { return Core.instance.option.CurrentLanguage(); } }

    public void Init()
    {
        int hintCount = GSM.CountKey<HintList>();
        // Buttons are created only while the list is empty. Later calls assume hintBtns holds one
        // button per key, in the same order as the keys.
        if (hintBtns.Count == 0)
        {
            for (int i = 0; i < hintCount; i++)
            {
                GameObject prefabClone = Instantiate(prefabHintList, parent);
                HintListButton hintBtn = prefabClone.GetComponent<HintListButton>();

                string key = GSM.GetKey<HintList>(i);
                // Keys containing _IMG open their hint in the image panel; all other keys open it
                // in the text panel.
                if (key.Contains("_IMG"))
                    hintBtn.InitImgHint(key, ImgHintContent);
                else
                    hintBtn.Init(key, hintContent);

                hintBtn.txtHint.text = GSM.GetValue<HintList, string>(key, "Title_" + curLanguage);
                hintBtns.Add(hintBtn);

                string curChapterString = string.Empty;
                // The chapter comes from the key text before its first underscore, with every
                // non-digit removed, so a key like Ch3_Door gives 3. That part must contain a
                // digit, because converting an empty string throws.
                string keyCanvert = key.Split('_')[0];
                curChapterString = Regex.Replace(keyCanvert, @"\D", string.Empty);

                if (LoadSceneManager.instance.curChapter != System.Convert.ToInt32(curChapterString))
                {
                    prefabClone.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < hintCount; i++)
            {
                HintListButton hintBtn = hintBtns[i];
                string key = GSM.GetKey<HintList>(i);

                string curChapterString = string.Empty;
                string keyCanvert = key.Split('_')[0];
                curChapterString = Regex.Replace(keyCanvert, @"\D", string.Empty);

                if (LoadSceneManager.instance.curChapter != System.Convert.ToInt32(curChapterString))
                {
                    hintBtn.gameObject.SetActive(false);
                }
                else
                {
                    hintBtn.gameObject.SetActive(true);
                }
            }
        }
        // Height grows by 130 for every full five hints, hidden ones included, so 12 hints give
        // 130 * 2 + 40 = 300.
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 130 * (hintCount / 5) + 40f);
    }



    void ResetLanguage()
    {
        for (int i = 0; i < hintBtns.Count; i++)
        {
            hintBtns[i].txtHint.text = GSM.GetValue<HintList, string>(hintBtns[i].strIndex, "Title_" + curLanguage);
        }
    }

    public void ResetHint()
    {
        ResetLanguage();
        hintContent.gameObject.SetActive(false);
        ImgHintContent.gameObject.SetActive(false);
        HintList.SetActive(true);
    }
}
