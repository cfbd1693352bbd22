/*
 * Evaluates named game conditions against current scene, user and chapter state for scripted
 * actions. ConditionCheck maps a condition name to a type through ConvertToEnum and hands the
 * target string to one private check. Each check reads live state from ChapterEngine.instance or
 * Core.instance.user at call time, so the result reflects the moment of the call. MultiCondition
 * chains rows of the MultiConditionList table, read through the GSM property, and feeds each row
 * back into ConditionCheck, so a chain can contain any other condition type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionConditionInfo
{
    /// <summary>
    /// Resolved through Core.instance on every access rather than stored, so it uses whatever GSM
    /// the core holds when a multi-condition is evaluated.
    /// </summary>
    GameScriptManager GSM { get { return Core.instance.GSM; } }

    public ActionConditionInfo()
    {

    }

    public ActionConditionType ConvertToEnum(string str)
    {
        // Matching is on the lower-cased text, so "Exist", "EXIST" and "exist" all give Exist; any
        // unlisted name, including an empty string, falls to None.
        switch (str.ToLowerInvariant())
        {
            case "exist":
                return ActionConditionType.Exist;
            case "notexist":
                return ActionConditionType.NotExist;
            case "item":
                return ActionConditionType.Item;
            case "minigameclear":
                return ActionConditionType.MiniGameClear;
            case "notminigameclear":
                return ActionConditionType.NotMiniGameClear;
            case "multicondition":
                return ActionConditionType.MultiCondition;
            case "moveobject":
                return ActionConditionType.MoveObject;
            case "zoominapproachable":
                return ActionConditionType.ZoomInApproachable;
            case "notzoominapproachable":
                return ActionConditionType.NotZoomInApproachable;
            case "itemwordexist":
                return ActionConditionType.ItemWordExist;
            default:
                return ActionConditionType.None;
        }
    }

    /// <summary>
    /// 리스트에 기록된 Condition 체크 함수
    /// </summary>
    public bool ConditionCheck(string condition, string target)
    {
        switch (ConvertToEnum(condition))
        {
            case ActionConditionType.Exist:
                return ExistCheck(target);
            case ActionConditionType.NotExist:
                return NotExistCheck(target);
            case ActionConditionType.Item:
                return ItemCheck(target);
            case ActionConditionType.MiniGameClear:
                return MiniGameClearCheck(target);
            case ActionConditionType.NotMiniGameClear:
                return NotMiniGameClearCheck(target);
            case ActionConditionType.MultiCondition:
                return MultiConditionCheck(target);
            case ActionConditionType.MoveObject:
                return MoveObjectCheck(target);
            case ActionConditionType.ZoomInApproachable:
                return ZoomInApproachable(target);
            case ActionConditionType.NotZoomInApproachable:
                return NotZoomInApproachable(target);
            case ActionConditionType.ItemWordExist:
                return ItemWordExist(target);

            // Any name that mapped to None fails the check; the warning is skipped for an empty
            // name, so blank conditions return false quietly.
            default:
                if (condition != string.Empty)
                    Debug.LogWarning("Exception condtion : " + condition);
                return false;
        }
    }

    /// <summary>
    /// 현 씬에서 해당 타겟 오브젝트가 활성화상태일때
    /// </summary>
    private bool ExistCheck(string target)
    {
        // GetTargetObjects looks the target up in the current scene; the result is the object's
        // own activeSelf flag, so an active object under an inactive parent still counts as
        // existing.
        GameObject targetObject = ChapterEngine.instance.currentScene.GetTargetObjects(target).Target;

        if (targetObject.activeSelf)
            return true;
        else
            return false;
    }
    /// <summary>
    /// 현 씬에서 해당 타겟 오브젝트가 비활성화 상태일때
    /// </summary>
    private bool NotExistCheck(string target)
    {
        GameObject targetObject = ChapterEngine.instance.currentScene.GetTargetObjects(target).Target;

        if (!targetObject.activeSelf)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 타겟이 장착중인 아이템일때
    /// </summary>
    private bool ItemCheck(string target)
    {
        // Exact, case-sensitive comparison with the name of the object the user currently has
        // selected.
        if (Core.instance.user.currentSelectObject == target)
            return true;
        else
            return false;
    }

    private bool MiniGameClearCheck(string target)
    {
        // Indexes minigameSceneList by the target key; the result is that minigame scene's IsDone
        // flag.
        return ChapterEngine.instance.minigameSceneList[target].IsDone;
    }

    private bool NotMiniGameClearCheck(string target)
    {
        return !ChapterEngine.instance.minigameSceneList[target].IsDone;
    }

    private bool MoveObjectCheck(string target)
    {
        GameObject targetObject = ChapterEngine.instance.currentScene.GetTargetObjects(target).Target;
        // An unresolved target gives false; otherwise the result is the doneAction flag of the
        // ActionObject component on it.
        if (targetObject != null)
        {
            return targetObject.GetComponent<ActionObject>().doneAction;
        }

        return false;

    }

    private bool MultiConditionCheck(string target)
    {
        // Walks a linked list of table rows: the target is the first row key, and each row
        // supplies Condition, ConTarget and NextIndex. Example: start "A", row A passes and points
        // to "B", row B passes and has NextIndex "End", so the loop stops and returns true. A
        // starting key of "end" returns true without checking anything.
        string conditionIndex = target;
        while (conditionIndex.ToLower() != "end")
        {
            if (!ConditionCheck(
                GSM.GetValue<MultiConditionList, string>(conditionIndex, "Condition"),
                GSM.GetValue<MultiConditionList, string>(conditionIndex, "ConTarget")))
            {
                // The first failing row ends the walk, so later rows are not evaluated.
                return false;
            }
            conditionIndex = GSM.GetValue<MultiConditionList, string>(conditionIndex, "NextIndex");
        }
        return true;
    }

    private bool ZoomInApproachable(string target)
    {
        // Reads isApproachable from the chapterSceneList entry keyed by the target.
        return ChapterEngine.instance.chapterSceneList[target].isApproachable;
    }

    private bool NotZoomInApproachable(string target)
    {
        return !ChapterEngine.instance.chapterSceneList[target].isApproachable;
    }

    private bool ItemWordExist(string target)
    {
        // Only the second underscore-separated segment of the selected object's name is compared.
        // Example: "Item_Key_01" splits into ["Item","Key","01"], so target "Key" matches while
        // "Item" or "01" do not; a name with no underscore gives one segment and returns false.
        string[] objName = Core.instance.user.currentSelectObject.Split('_');
        if (objName.Length < 2)
            return false;

        if (objName[1] == target)
            return true;
        else
            return false;
    }
}
