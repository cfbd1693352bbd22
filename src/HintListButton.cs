using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the hint list. A click plays a rewarded video; its reward (ADManager) calls
/// ShowHint, which opens the entry's text or image page.
/// </summary>
public class HintListButton : MonoBehaviour
{
    public Text txtHint;
    public string strIndex;

    HintContent hintContent;
    ImgHintContent imgHintContent;

    public void Init(string key, HintContent content)
    {
        strIndex = key;
        hintContent = content;
    }

    public void InitImgHint(string key, ImgHintContent content)
    {
        strIndex = key;
        imgHintContent = content;
    }

    public void OnClick()
    {
        Core.instance.ADM.IsForChapterStart = false;
        Core.instance.ADM.SetHint(this);
        Core.instance.ADM.ShowRewardBasedVideoAd();
    }

    public void ShowHint()
    {
        if (imgHintContent != null)
            imgHintContent.ShowHintIMG(strIndex);
        else
            hintContent.ShowHint(strIndex);
    }
}
