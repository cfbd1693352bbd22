/*
 * Keeps the inventory as a name-to-GameObject dictionary. MakeItemInInventory instantiates a slot
 * prefab under parent, initialises it and registers it. The removal paths hide the slot, drop its
 * entry and shrink the content area through ICSH. Init must run before the other calls, because it
 * creates the dictionary and registers this manager with the user.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager instance = null;

    //인벤토리 오브젝트 프리팹
    public GameObject prefabObject;

    //생성되는 프리팹이 저장될 부모 지정
    public Transform parent;


    public InventoryContentSizeHandler ICSH;


    //오브젝트 담을 인벤토리
    private Dictionary<string, GameObject> Inventory;

    //유저 정보를 받음
    public User user;


    private void Awake()
    {
        // Only the first instance becomes the singleton; any later one stays alive but cannot be
        // reached through instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        Inventory = new Dictionary<string, GameObject>();
        user = Core.instance.user;
        user.SetInventoryManager(this);
    }

    public void InitializeInventory()
    {
        // Slots are only deactivated, and one space is removed per entry, so the content size
        // keeps matching the count.
        foreach (KeyValuePair<string, GameObject> entry in Inventory)
        {
            entry.Value.SetActive(false);
            //인벤토리 사이즈 줄이기
            ICSH.MinusInventorySpace();
        }
        Inventory = new Dictionary<string, GameObject>();
        user.currentSelectObject = string.Empty;

    }


    //게임진행에 필요없는 아이템 삭제
    public void ExhustObject(string target = "")
    {
        // An empty target falls back to the current selection; a name that is not in the
        // dictionary does nothing.
        if (target == string.Empty)
            target = user.currentSelectObject;

        GameObject value;

        if (Inventory.TryGetValue(target, out value))
        {
            //인벤토리 오브젝트 제거 
            value.SetActive(false);
            Inventory.Remove(target);
            ICSH.MinusInventorySpace();
            //현재 선택 아이템 제거
            user.currentSelectObject = string.Empty;
        }
    }


    //인벤토리에 아이템 올리기
    public void PushItemInInventory(string name, GameObject item)
    {
        // Dictionary.Add throws on a duplicate name, and in that case the space is never added.
        Inventory.Add(name, item);
        //인벤토리 길이 증가
        ICSH.PlusInventorySpace();
    }

    public void MakeItemInInventory(string _name, Sprite _img)
    {
        GameObject ItemInstance = Instantiate(prefabObject, Vector3.zero, Quaternion.identity);
        ItemInstance.transform.SetParent(parent);
        ItemInstance.transform.localScale = Vector3.one;

        InventoryItem item = ItemInstance.GetComponent<InventoryItem>();
        item.Init(_name, _img);

        PushItemInInventory(_name, ItemInstance);

    }


    public void ClearInventory()
    {
        // Iterates over a copy, because removing entries from a dictionary while enumerating it
        // throws.
        foreach (KeyValuePair<string, GameObject> entry in new List<KeyValuePair<string, GameObject>>(Inventory))
        {
            entry.Value.SetActive(false);
            Inventory.Remove(entry.Key);
            //인벤토리 비우면서 사이즈 줄이기
            ICSH.MinusInventorySpace();
            //현재 선택 아이템 제거
            user.currentSelectObject = string.Empty;
        }
    }
}
