/// <summary>
/// Names each kind of action event, covering dialogue, object moves and fades, items, mini-games,
/// zoom, place, camera, background, cut scenes, input, music and effects, with None as the last
/// value.
/// </summary>
public enum ActionEventType
{
    Information, Dialogue, Narration, MoveObject, ReverseMoveObject, ShakeObject, ChangeObject, ActiveObejct, UnActiveObject, ActiveObjectFade, UnactiveObjectFade,
    GetItem, GetItemNoPopup, GetItemNoSelf, GetItemNoPopupSelf, MiniGame, MiniGameOut, ZoomIn, ZoomOut, ActiveZoomIn, UnActiveZoomIn, ChangePlace, CameraIn, CameraOut, MultiAction, ExhustObject, EndChapter, NoneAction, Count, ChangeBG, FadeIn, FadeOut, ShowCutScene, HideCutScene,
    AbleInput, UnableInput, UntrackScene, ChangeGameBGM, PlayGameEFX, None
}
