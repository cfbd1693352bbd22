/*
 * One inventory slot. Init names the object, sets its sprite and wires its button. Selection is
 * held as this item's name in user.currentSelectObject; the button toggles it, and Update mirrors
 * it into the outline every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    public User user;
    public DialogueBoxManager info;
    [SerializeField]
    GameObject Itemoutline;
    //인벤토리 엑서비티 칸 이미지
    [SerializeField]
    Image ItemImage;
    [SerializeField]
    Button ItemBtn;


    public void Init(string _name, Sprite _image)
    {
        gameObject.name = _name;

        if (_image == null)
            Debug.LogError("image : null _ Init");

        ItemImage.sprite = _image;

        // Each call adds another listener, so calling Init twice would run OnClickBtnItem twice
        // per click.
        ItemBtn.onClick.AddListener(OnClickBtnItem);
        user = Core.instance.user;
        info = DialogueBoxManager.instance;
    }

    public void OnClickBtnItem()
    {
        if (CheckingThisObjectSelected() == false)
        {
            user.currentSelectObject = this.name;

            //정보창에 표시
            info.SetItemInfoBox(this.name);
        }
        else
        {
            // Clicking the selected item again deselects it by storing "None", which matches no
            // slot unless an item has that name.
            user.currentSelectObject = "None";
        }
    }

    public string GetName()
    {
        return this.name;
    }

    private void Update()
    {
        if (CheckingThisObjectSelected() == true)
        {
            Itemoutline.SetActive(true);
        }
        else
        {
            Itemoutline.SetActive(false);
        }
    }

    private bool CheckingThisObjectSelected()
    {
        return this.name == user.currentSelectObject;
    }
}
