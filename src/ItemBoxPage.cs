/*
 * Keeps an item box open or closed by showing one of two objects and hiding the other. Init closes
 * it and each click flips it.
 */
using UnityEngine;

public class ItemBoxPage : MonoBehaviour
{
    public GameObject ItemBox_Open;
    public GameObject ItemBox_Close;

    bool IsItemBoxOpen;

    public void Init()
    {
        SetIsOpenItemBox(false);
    }

    public void SetIsOpenItemBox(bool value)
    {
        IsItemBoxOpen = value;
        ItemBox_Open.SetActive(IsItemBoxOpen);
        ItemBox_Close.SetActive(!IsItemBoxOpen);
    }

    public bool GetIsOpenItemBox()
    {
        return IsItemBoxOpen;
    }

    public void OnClick()
    {
        SetIsOpenItemBox(!IsItemBoxOpen);
    }
}
