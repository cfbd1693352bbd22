/*
 * Keeps one dialogue panel visible at a time under a shared DialogueBox root and routes text
 * indexes to the controller for that panel. SetDialogueBox cancels any information showoff, hides
 * all five panels, activates the chosen one, shows or hides the root, then passes the index on.
 * SetItemInfoBox does the same for item information. curCanvas and isShowing record that choice,
 * which CheckingConversationOn reads.
 */
using UnityEngine;

public class DialogueBoxManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a later copy destroys its own GameObject and skips Init.
    /// </summary>
    public static DialogueBoxManager instance = null;

    [SerializeField] private GameObject DialogueBox;

    [Header("GameObject")]
    public GameObject conversationBox;
    public GameObject informationBox;
    public GameObject popupInformationBox;
    public GameObject illustrationBox;
    public GameObject narrationBox;

    [Header("Controller")]
    public ConversationBoxController conversationBoxController;
    public IllustrationBoxController illustrationBoxController;
    public InformationBoxController informationBoxController;
    public NarrationBoxController narrationBoxController;
    public PopupInformationBoxController popupInformationBoxController;

    private bool isShowing;
    private DialogueBoxType curCanvas;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Hides the root and every panel, then initialises four of the five controllers; the
    /// illustration controller gets no Init call here.
    /// </summary>
    public void Init()
    {
        SetDialogueBox(false, DialogueBoxType.none, null);
        conversationBoxController.Init();
        informationBoxController.Init();
        narrationBoxController.Init();
        popupInformationBoxController.Init();
    }

    public void UndisplayDialogue()
    {
        SetDialogueBox(false, DialogueBoxType.none, null);
        conversationBoxController.UndisplayDialogue();
        informationBoxController.Undisplay();
        narrationBoxController.ClickThis();
        popupInformationBoxController.ClickThis();
    }

    public void InitCanvas()
    {
        conversationBox.SetActive(false);
        informationBox.SetActive(false);
        popupInformationBox.SetActive(false);
        illustrationBox.SetActive(false);
        narrationBox.SetActive(false);
    }

    private void SetActiveDialogueBox(bool IsOn)
    {
        isShowing = IsOn;
        if(isShowing)
        {
            DialogueBox.SetActive(true);
        }
        else
        {
            DialogueBox.SetActive(false);
        }
    }

    private void ChangeDialogueBox(DialogueBoxType Canvas)
    {
        // Deactivating every panel first leaves only the chosen one active; DialogueBoxType.none
        // activates nothing.
        InitCanvas();
        curCanvas = Canvas;
        switch(curCanvas)
        {
            case DialogueBoxType.conversation:
            conversationBox.SetActive(true);
            break;

            case DialogueBoxType.information:
            informationBox.SetActive(true);
            break;
            
            case DialogueBoxType.popupInformation:
            popupInformationBox.SetActive(true);
            break;
            
            case DialogueBoxType.illustration:
            illustrationBox.SetActive(true);
            break;

            case DialogueBoxType.narration:
            narrationBox.SetActive(true);
            break;
            
        }
    }

    private void DisplayDialogueBox(string index)
    {
        switch(curCanvas)
        {
            case DialogueBoxType.conversation:
            conversationBoxController.DisplayDialogueBox(index);
            break;

            case DialogueBoxType.information:
            informationBoxController.DisplayDialogueBox(index);
            break;
            
            case DialogueBoxType.popupInformation:
            popupInformationBoxController.DisplayDialogueBox(index);
            break;
            
            // The illustration panel is activated by ChangeDialogueBox, but no controller receives
            // the index here.
            case DialogueBoxType.illustration:
            break;

            case DialogueBoxType.narration:
            narrationBoxController.DisplayDialogueBox(index);
            break;
        }
    }

    /// <summary>
    /// A null Index switches panels and root without sending new text, and SetDialogueBox(false)
    /// hides the root and all panels.
    /// </summary>
    public void SetDialogueBox(bool IsOn, DialogueBoxType Canvas = DialogueBoxType.none, string Index = null)
    {
        informationBoxController.CancleShowoff();
        ChangeDialogueBox(Canvas);
        SetActiveDialogueBox(IsOn);
        if (Index != null)
        {
            DisplayDialogueBox(Index);
        }
    }

    public void SetItemInfoBox(string Index)
    {
        informationBoxController.CancleShowoff();
        ChangeDialogueBox(DialogueBoxType.information);
        SetActiveDialogueBox(true);
        informationBoxController.DisplayItemInfo(Index);
    }

    public bool CheckingConversationOn()
    {
        // True whenever the root is visible unless the information panel is current, so a visible
        // root with DialogueBoxType.none also counts.
        return isShowing && curCanvas != DialogueBoxType.information;
    } 
}
