/*
 * Shows a timed information message. DisplayDialogueBox or DisplayItemInfo looks up text in
 * InfoText for the current language. Either one schedules Undisplay after displayTime seconds,
 * which clears the text and hides the box. Init must run first to fetch the managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationBoxController : MonoBehaviour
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

    [SerializeField]
    public Text dialogueText;           // 대사 텍스트

    public void Init()
    {
        GSM = Core.instance.GSM;
        DBM = DialogueBoxManager.instance;
    }

    private bool IsDisplaying = false;
    public float displayTime = 3f;

    public void Undisplay()
    {
        dialogueText.text = string.Empty;
        IsDisplaying = false;
        DBM.SetDialogueBox(false, DialogueBoxType.none);
    }

    private void DisplayConversation(string index)
    {
        dialogueText.text = GSM.GetValue<InfoText, string>(index, CurrentLanguage);
        IsDisplaying = true;
    }

    public void DisplayDialogueBox(string index)
    {
        DisplayConversation(index);
        // Invoke finds the method by its name string, so renaming Undisplay also requires changing
        // this string.
        Invoke("Undisplay", displayTime);
    }

    public void DisplayItemInfo(string index)
    {
        // An item points to its text indirectly, through the InfoIndex column of its ItemList row.
        string InfoIndex = GSM.GetValue<ItemList, string>(index, "InfoIndex");
        dialogueText.text = GSM.GetValue<InfoText, string>(InfoIndex, CurrentLanguage);
        IsDisplaying = true;
        Invoke("Undisplay", displayTime);
    }

    public void CancleShowoff()
    {
        if (IsDisplaying == true)
        {
            // CancelInvoke with no arguments cancels every pending Invoke on this component, which
            // leaves the text on screen with no Undisplay scheduled.
            CancelInvoke();
        }
    }
}
