/// <summary>
/// Names the kinds of action condition, ending with None.
/// </summary>
public enum ActionConditionType
{
    Exist, NotExist, Item, MiniGameClear, NotMiniGameClear, MultiCondition, MoveObject, ZoomInApproachable, NotZoomInApproachable, ItemWordExist, None
}
