/*
 * Box that holds at most one FinalGameTarget memo. SetBefore places a memo in an empty box without
 * checking abletoAdd, while SetChild also requires abletoAdd.
 */
using UnityEngine;

public class FinalGameBox : MonoBehaviour
{
    public bool abletoAdd;
    public bool changing;

    public bool havingMemo;

    public FinalGameTarget currentMemo;
    public int numCurrentMemo = -1;

    public int targetNum = -1;

    public void Init()
    {
        currentMemo = null;
        havingMemo = false;
        numCurrentMemo = -1;
    }

    public bool SetBefore(FinalGameTarget child)
    {
        if (havingMemo) return false;
        havingMemo = true;
        numCurrentMemo = child.Number;
        currentMemo = child;
        return true;
    }

    public bool SetChild(FinalGameTarget child)
    {
        // If the box is full and the memo's previous box is open, this box's changing flag is set
        // and the memo is still refused; nothing here clears that flag.
        if (!abletoAdd) return false;
        if(havingMemo && child.before.abletoAdd)
        {
            changing = true;
            return false;
        }
        else if(havingMemo && !child.before.abletoAdd)
        {
            return false;
        }
        havingMemo = true;
        numCurrentMemo = child.Number;
        currentMemo = child;
        return true;
    }
}
