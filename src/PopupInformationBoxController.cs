/*
 * Shows an item popup. DisplayDialogueBox fills the name, description and image from the ItemList
 * row for the given key, and reaches the description through the row's InfoIndex into InfoText. A
 * click clears all three, hides the box and lets the multi-action chain continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInformationBoxController : MonoBehaviour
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

    public Text itemNameText;           // 아이템 제목
    public Text explanationText;        // 아이템 설명
    public Image popupImage;            // 아이템 이미지
    public Button popupButton;

    private void Start()
    {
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
        itemNameText.text = string.Empty;
        explanationText.text = string.Empty;
        popupImage.sprite = null;
        DBM.SetDialogueBox(false, DialogueBoxType.none);
        HRManager.instance.MakeMultiactionProgressable();
    }

    private void DisplayConversation(string index)
    {
        // The item's own row holds its name per language, with the language name as the column
        // key.
        itemNameText.text = GSM.GetValue<ItemList, string>(index, CurrentLanguage);
        explanationText.text = GSM.GetValue<InfoText, string>(GSM.GetValue<ItemList, string>(index, "InfoIndex"), CurrentLanguage);
        // The ImageName column is the key into the inventory sprite sheet.
        popupImage.sprite = SpriteSheetManager.instance.GetInvenItemSpriteByName(GSM.GetValue<ItemList, string>(index, "ImageName"));
    }

    public void DisplayDialogueBox(string index)
    {
        DisplayConversation(index);
    }
}
