using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text hint page: shows the title and text of one HintList entry in place of the hint list, and
/// its back button closes it again.
/// </summary>
public class HintContent : MonoBehaviour
{
    public GameObject HintList;
    public Text txtTitle;
    public Text txtContent;

    protected string indexString;
    protected string strindex;

    protected GameScriptManager GSM { get { return Core.instance.GSM; } }
    protected string curLanguage { get { return Core.instance.option.CurrentLanguage(); } }

    public void ShowHint(string index)
    {
        strindex = index;

        HintList.SetActive(false);
        this.gameObject.SetActive(true);

        txtTitle.text = GSM.GetValue<HintList, string>(strindex, "Title_" + curLanguage);
        txtContent.text = GSM.GetValue<HintList, string>(strindex, curLanguage);

        InGameUI.instance.Pause.SetBtnBack(HideHint);
    }

    public void HideHint()
    {
        this.gameObject.SetActive(false);
        HintList.SetActive(true);
        InGameUI.instance.Pause.SetBtnBack();
    }
}
