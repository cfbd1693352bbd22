/*
 * Extends the number lock so that solving it slides the Lock object up to local y 4.2, marks the
 * minigame done, autosaves under this object's name and runs the after-action.
 */
using UnityEngine;
using System.Collections;

public class NumberLockAction : NumberLock
{
    [Header("NumberLock Action")]
    public GameObject Lock;

    short[] displayNum;

    void Awake()
    {
        Init();
    }

    protected override void CompleteMinigame()
    {
        StartCoroutine(MoveAction());        

        IsDone = true;
        AutoSave(gameObject.name);

        AfterAction();
    }

    IEnumerator MoveAction()
    {
        Vector3 destination = new Vector3(Lock.transform.localPosition.x, 4.2f, 0);
        // MoveTowards moves at most deltaTime per frame, one unit per second, and lands exactly on
        // the destination, so the exact equality test ends the loop.
        while(!Lock.transform.localPosition.Equals(destination))
        {
            Lock.transform.localPosition = Vector3.MoveTowards(Lock.transform.localPosition
                , destination, Time.deltaTime);
            yield return null;
        }
    }
}
