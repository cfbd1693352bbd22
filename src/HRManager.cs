/*
 * Routes object selections and scripted events to the action event handler and tracks when a
 * multi-action sequence may continue. SelectObject reads an object's row from the script table and
 * plays the action of the first condition that passes. Shakes, fades and camera zooms call
 * MakeMultiactionProgressable when they finish, and the save check refuses while a sequence is
 * still running.
 */
using UnityEngine;

public class HRManager : MonoBehaviour {

    public static HRManager instance = null;

    private ActionConditionInfo CI;
    private ActionEventInfo EI;
    public MultiActionEventInfo MEI;

    GameScriptManager GSM
    {
        get { return Core.instance.GSM; }
    }

    private void Awake()
    {
        if (null == instance)
        {
            instance = this;
        }

        // Init runs on every instance, including ones that did not become the singleton.
        Init();
    }

    void Init()
    {
        CI = new ActionConditionInfo();
        EI = new ActionEventInfo();
        EI.Init(MEI);
    }

    public void SelectObject(string name)
    {
        if(GSM.KeyCheck<ObjectList>(name) == false)
        {
            Debug.LogError("Unknown Key : SelectObject ( " + name + " )");
            return;
        }

        // Conditions are tried from 4 down to 2; the first passing one plays its own action and
        // target, and action 1 plays when none pass.
        if(CI.ConditionCheck(GSM.GetValue<ObjectList, string>(name, "Condition4"), GSM.GetValue<ObjectList, string>(name, "ConTarget4")))
            EI.PlayAction(GSM.GetValue<ObjectList, string>(name, "ActionEventType4"), GSM.GetValue<ObjectList, string>(name, "ActTarget4"), name);
        else if(CI.ConditionCheck(GSM.GetValue<ObjectList, string>(name, "Condition3"), GSM.GetValue<ObjectList, string>(name, "ConTarget3")))
            EI.PlayAction(GSM.GetValue<ObjectList, string>(name, "ActionEventType3"), GSM.GetValue<ObjectList, string>(name, "ActTarget3"), name);
        else if(CI.ConditionCheck(GSM.GetValue<ObjectList, string>(name, "Condition2"), GSM.GetValue<ObjectList, string>(name, "ConTarget2")))
            EI.PlayAction(GSM.GetValue<ObjectList, string>(name, "ActionEventType2"), GSM.GetValue<ObjectList, string>(name, "ActTarget2"), name);   
        else
            EI.PlayAction(GSM.GetValue<ObjectList, string>(name, "ActionEventType1"), GSM.GetValue<ObjectList, string>(name, "ActTarget1"), name);
    }

    public void PrevActionEvent(string key)
    {
        EI.PrevAction(key);
    }

    public bool CheckingMultiActionPlay()
    {
        if (MEI != null)
        {
            return MEI.IsPlayingMultiaction;
        }

        return false;
    }

    /// <summary>
    /// In simultaneous mode, each finishing effect decrements the counter and progress opens only
    /// on the last report. With a count of 2, the first call leaves 1, and the second opens
    /// progress and ends simultaneous mode.
    /// </summary>
    public void MakeMultiactionProgressable()
    {
        if (MEI.IsSimultaneous)
        {
            MEI.countSimultaneous--;
            if (MEI.countSimultaneous == 0)
            {
                MEI.IsProgressable = true;
                MEI.IsSimultaneous = false;
            }
        }
        else
        {
            MEI.IsProgressable = true;
        }
    }

    /// <summary>
    /// Saving is allowed only when no multi-action is playing, no simultaneous group is pending and
    /// progress is open.
    /// </summary>
    public bool CheckingAbletoSave()
    {
        if(MEI.IsPlayingMultiaction)
        {
            // 진행 가능하지 않은 경우 멀티액션 진행중인 경우
            return false;
        }

        if (MEI.IsSimultaneous)
        {
            // 진행 가능하지 않은 경우 멀티액션 진행중인 경우
            return false;
        }

        if (MEI.IsProgressable == false)
        {
            // 진행 가능하지 않은 경우 멀티액션 진행중인 경우
            return false;
        }

        return true;
    }

    public void PlayAction(string action, string target, string self = null)
    {
        EI.PlayAction(action, target, self);
    }

    public void GetItemNoCommand(string target)
    {
        EI.GetItemNoCommand(target);
    }
}
