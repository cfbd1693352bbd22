/*
 * Hides and re-shows pin objects from the end of the array, with remainPin as the index of the
 * next free slot.
 */
using UnityEngine;

public class DeskMapPin : MonoBehaviour
{
    public GameObject[] pins;

    /// <summary>
    /// Starts at 8, so pins needs at least 8 entries. Using more pins than remain, or unusing past
    /// the array's end, indexes out of range.
    /// </summary>
    private int remainPin = 8;


    public void UsePin(int count)
    {
        for(int i = 0; i < count; i ++)
        {
            UsePin();
        }
    }
    
    public void UsePin()
    {
        pins[--remainPin].SetActive(false);
    }

    public void UnusePin(int count)
    {
        for(int i = 0; i < count; i ++)
        {
            UnusePin();
        }
    }

    public void UnusePin()
    {
        pins[remainPin++].SetActive(true);
    }
}
