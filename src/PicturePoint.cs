/*
 * Holds one checked flag that CheckPoint sets and Initialize clears, read through IsCheckedPoint.
 */
using UnityEngine;

public class PicturePoint : MonoBehaviour
{
    private bool IsChecked = false;

    public void Initialize()
    {
        IsChecked = false;
    }

    public void CheckPoint()
    {
        IsChecked = true;
    }

    public bool IsCheckedPoint()
    {
        return IsChecked;
    }
}
