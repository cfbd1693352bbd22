/// <summary>
/// 드래그 방식 (델타방식, 방향전환 방식)
/// </summary>
public enum InputDrag
{
    Delta,
    Direction
}
