/*
 * Shows a narration line from NarrationList in the current language. A click clears the text,
 * hides the box through DialogueBoxManager and lets the multi-action chain continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class NarrationBoxController : MonoBehaviour
{
    private GameScriptManager GSM;
    private DialogueBoxManager DBM;

    private string CurrentLanguage
    {
        get
        {
            return Core.instance.option.CurrentLanguage();
        }
    }

    public Text narrationText;          // 해설 텍스트

    private void Start()
    {
        // Init also runs from Start, so the managers are fetched even if no caller invokes Init.
        Init();
    }

    public void Init()
    {
        GSM = Core.instance.GSM;
        DBM = DialogueBoxManager.instance;
    }

    public void ClickThis()
    {
        Undisplay();
    }

    private void Undisplay()
    {
        narrationText.text = string.Empty;
        DBM.SetDialogueBox(false, DialogueBoxType.none);
        HRManager.instance.MakeMultiactionProgressable();
    }

    private void DisplayConversation(string index)
    {
        narrationText.text = GSM.GetValue<NarrationList, string>(index, CurrentLanguage);
    }

    public void DisplayDialogueBox(string index)
    {
        DisplayConversation(index);
    }
}
