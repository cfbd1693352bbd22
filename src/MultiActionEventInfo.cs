/*
 * Runs a chain of scripted actions one after another. PlayMutiAction collects MultiActionList keys
 * by following NextIndex until "end". The Action coroutine then handles each entry's DelayType and
 * passes its action type and target to ActionEventInfo.PlayAction. Progress hangs on
 * IsProgressable: each step clears it before acting, and it must be set from outside when an
 * action finishes. One Init overload supplies the ActionEventInfo; the other stops coroutines and
 * resets the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiActionEventInfo : MonoBehaviour
{
    ActionEventInfo EI;

    public enum ActionDelayType
    {
        Simultaneously,
        AfterAction,
        AfterTouch,
        AfterTime,
    }

    public bool IsPlayingMultiaction = false;
    public bool IsProgressable = false;

    private GameScriptManager GSM
    {
        get
        {
            return Core.instance.GSM;
        }
    }


    private string selfObject;
    public List<string> currentMutiactionIndex;
    public bool IsSimultaneous = false;
    public int countSimultaneous = 0;

    public bool TouchInput = false;

    public void Init(ActionEventInfo _EI)
    {
        this.EI = _EI;
    }

    public void Init()
    {
        StopAllCoroutines();
        IsPlayingMultiaction = false;
        IsProgressable = false;

        IsSimultaneous = false;
        countSimultaneous = 0;

        selfObject = string.Empty;
        currentMutiactionIndex.Clear();
    }

    public void PlayMutiAction(string target, string self = "")
    {
        // A second call while a chain is running is ignored, not queued.
        if (IsPlayingMultiaction) { return; }

        IsPlayingMultiaction = true;

        IsSimultaneous = false;
        countSimultaneous = 0;

        LoadMutiAction(target, self);
        StartCoroutine(Action());
    }

    private void LoadMutiAction(string target, string self)
    {
        currentMutiactionIndex.Clear();
        selfObject = self;
        
        while (target.ToLower() != "end")
        {
            // Stores each row's Index column, which later serves as the key for DelayType,
            // DelayValue and the action columns.
            currentMutiactionIndex.Add(GSM.GetValue<MultiActionList, string>(target, "Index"));
            target = GSM.GetValue<MultiActionList, string>(target, "NextIndex");
        }
    }

    IEnumerator Action()
    {
        for (int i = 0; i < currentMutiactionIndex.Count; i++)
        {
            Debug.Log(GSM.GetValue<MultiActionList, string>(currentMutiactionIndex[i], "Index"));
            // DelayType holds the integer value of ActionDelayType; for example, 3 means
            // AfterTime.
            int delaytype = Convert.ToInt32(GSM.GetValue<MultiActionList, string>(currentMutiactionIndex[i], "DelayType"));
            yield return StartCoroutine(ActionOnDelay(delaytype, i));
        }

        for (int i = 0; i < currentMutiactionIndex.Count; i++)
        {
            // Every one of these waits tests the same flag, so once IsProgressable is true they
            // all pass together.
            yield return new WaitUntil(() => IsProgressable);
        }

        IsPlayingMultiaction = false;
    }

    IEnumerator ActionOnDelay(int Delaytype, int index)
    {
        switch ((ActionDelayType)Delaytype)
        {
            // Simultaneously does not wait, so the action fires at once.
            case ActionDelayType.Simultaneously:
                IsSimultaneous = true;
                countSimultaneous++;
                break;
            case ActionDelayType.AfterAction:
                // AfterAction waits until the previous action sets IsProgressable.
                yield return new WaitUntil(() => IsProgressable);
                break;
            case ActionDelayType.AfterTouch:
                IsSimultaneous = true;
                countSimultaneous++;
                // Either the TouchInput flag or a left mouse click releases the wait. The flag is
                // cleared afterwards so it does not carry over into the next step.
                yield return new WaitUntil(() => (TouchInput) || Input.GetMouseButtonDown(0));
                TouchInput = false;
                break;
            case ActionDelayType.AfterTime:
                IsSimultaneous = true;
                countSimultaneous++;
                float delayValue = Convert.ToSingle(GSM.GetValue<MultiActionList, string>(currentMutiactionIndex[index], "DelayValue"));
                yield return new WaitForSeconds(delayValue);
                break;
            default:
                Debug.LogError("Check delayType again");
                break;
        }
        // Cleared just before starting the action, so the next AfterAction step waits for this one
        // to finish.
        IsProgressable = false;
        EI.PlayAction(
            GSM.GetValue<MultiActionList,string>(currentMutiactionIndex[index], "ActionEventType"),
            GSM.GetValue<MultiActionList, string>(currentMutiactionIndex[index], "ActTarget"),
            selfObject);
    }
}
