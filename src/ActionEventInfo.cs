/*
 * Turns a script action name plus a target key, and sometimes a "self" key, into one in-game
 * effect. PlayAction maps the name through ConvertToEnum and dispatches on the result. In many
 * cases it first records the change through ASM, then applies it to the current chapter scene, UI,
 * inventory or audio, and then calls HRManager.instance.MakeMultiactionProgressable. Dialogue,
 * narration, moves, shakes, fades, camera, background and cut-scene actions skip that last call.
 * Init must run before MultiAction or PrevAction, because both go through MEI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionEventInfo {
    /// <summary>
    /// Assigned only by Init, which also hands this instance back to it; until then MultiAction and
    /// PrevAction would dereference null.
    /// </summary>
    MultiActionEventInfo MEI;
    public ActionEventInfo() {

    }

    /// <summary>
    /// Both shortcuts re-read Core.instance on every access, so they follow whatever that singleton
    /// holds at call time.
    /// </summary>
    GameScriptManager GSM { get { return Core.instance.GSM; } }
    AutoSaveManager ASM { get { return Core.instance.ASM; } }
    public void Init(MultiActionEventInfo mei) {
        MEI = mei;
        MEI.Init(this);
    }
    
    /// <summary>
    /// Matching ignores case because the name is lower-cased first. Any name not listed, including
    /// a blank one, maps to None, which PlayAction answers with the "Exception action" warning.
    /// </summary>
    public ActionEventType ConvertToEnum(string str) {
        // A null name throws here before any case is tested, since ToLowerInvariant is called on
        // it directly.
        switch (str.ToLowerInvariant()) {
            case "changeobject": return ActionEventType.ChangeObject;
            case "dialogue": return ActionEventType.Dialogue;
            case "narration": return ActionEventType.Narration;
            case "getitem": return ActionEventType.GetItem;
            case "getitemnopopup": return ActionEventType.GetItemNoPopup;
            case "getitemnoself": return ActionEventType.GetItemNoSelf;
            case "getitemnopopupself": return ActionEventType.GetItemNoPopupSelf;
            case "information": return ActionEventType.Information;
            case "minigame": return ActionEventType.MiniGame;
            case "minigameout": return ActionEventType.MiniGameOut;
            case "moveobject": return ActionEventType.MoveObject;
            case "reversemoveobject": return ActionEventType.ReverseMoveObject;
            case "shakeobject": return ActionEventType.ShakeObject;
            case "multiaction": return ActionEventType.MultiAction;
            case "activeobject": return ActionEventType.ActiveObejct;
            case "unactiveobject": return ActionEventType.UnActiveObject;
            case "activeobjectfade": return ActionEventType.ActiveObjectFade;
            case "unactiveobjectfade": return ActionEventType.UnactiveObjectFade;
            case "zoomin": return ActionEventType.ZoomIn;
            case "zoomout": return ActionEventType.ZoomOut;
            case "activezoomin": return ActionEventType.ActiveZoomIn;
            case "unactivezoomin": return ActionEventType.UnActiveZoomIn;
            case "untrackscene": return ActionEventType.UntrackScene;
            case "changeplace": return ActionEventType.ChangePlace;
            case "camerain": return ActionEventType.CameraIn;
            case "cameraout": return ActionEventType.CameraOut;
            case "exhustobject": return ActionEventType.ExhustObject;
            case "endchapter": return ActionEventType.EndChapter;
            case "count": return ActionEventType.Count;
            case "changebg": return ActionEventType.ChangeBG;
            case "fadein": return ActionEventType.FadeIn;
            case "fadeout": return ActionEventType.FadeOut;
            case "showcutscene": return ActionEventType.ShowCutScene;
            case "hidecutscene": return ActionEventType.HideCutScene;
            case "ableinput": return ActionEventType.AbleInput;
            case "unableinput": return ActionEventType.UnableInput;
            case "changegamebgm": return ActionEventType.ChangeGameBGM;
            case "playgameefx": return ActionEventType.PlayGameEFX;
            // "noneaction" differs from an unknown name: it reaches NoneAction and still marks the
            // multi-action progressable, while None only logs a warning.
            case "noneaction": return ActionEventType.NoneAction;
        }
        return ActionEventType.None;
    }

    /// <summary>
    /// Example: PlayAction("GetItem", "key", "drawer") plays the "Get_Item" effect, records item
    /// "key" with true and object "drawer" as inactive, shows the popup, adds the inventory entry,
    /// hides "drawer", then marks progress. The self key is only used by the ChangeObject, GetItem,
    /// GetItemNoPopup and MultiAction cases.
    /// </summary>
    public void PlayAction(string action, string target, string self = null) {
        switch (ConvertToEnum(action)) {
            case ActionEventType.ChangeObject:
                // The saved state and the scene switch use the same order, self off then target
                // on, so when both keys are equal the object ends up active in both.
                ASM.ChangeDataObjectAcive(self, false); ASM.ChangeDataObjectAcive(target, true);
                ChangeObject(target, self);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.Dialogue:
                Dialogue(target);
                break;
            case ActionEventType.Narration:
                Narration(target);
                break;
            case ActionEventType.GetItem:
                PlayGameEFX("Get_Item");
                ASM.ChangeDataItem(target, true); ASM.ChangeDataObjectAcive(self, false);
                GetItem(target, self);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // This case differs from GetItem only in skipping the popupInformation dialogue box;
            // the item box is still opened.
            case ActionEventType.GetItemNoPopup:
                PlayGameEFX("Get_Item");
                ASM.ChangeDataItem(target, true); ASM.ChangeDataObjectAcive(self, false);
                GetItemNoPopup(target, self);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // This case never touches self: only the item is recorded and added, and no popup
            // dialogue box is shown.
            case ActionEventType.GetItemNoPopupSelf:
                PlayGameEFX("Get_Item");
                ASM.ChangeDataItem(target, true);
                GetItemNoPopupNoSelf(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.GetItemNoSelf:
                PlayGameEFX("Get_Item");
                ASM.ChangeDataItem(target, true);
                GetItemNoSelf(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.Information:
                Information(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.MiniGame:
                MiniGame(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.MiniGameOut:
                MiniGameOut();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.MoveObject:
                // A forward move is saved as moved; a reverse move below drops it again.
                ASM.ChangeDataObjectMove(target);
                MoveObject(target);
                break;
            // It records the object as not moved with false, undoing what the forward MoveObject
            // case records.
            case ActionEventType.ReverseMoveObject:
                Debug.Log("hihihihiihih");
                ASM.ChangeDataObjectMove(target, false);
                ReverseMoveObject(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.ShakeObject:
                ShackObject(target);
                break;
            // No progress mark here; the multi-action object receives the target key and self and
            // drives its own sequence.
            case ActionEventType.MultiAction:
                MultiAction(target,self);
                break;
            case ActionEventType.ActiveObejct:
                ASM.ChangeDataObjectAcive(target, true);
                ActiveObject(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.UnActiveObject:
                ASM.ChangeDataObjectAcive(target, false);
                UnactiveObject(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // The visible state is saved at once, while the fade itself plays on the FadeObject
            // component afterward.
            case ActionEventType.ActiveObjectFade:
                ASM.ChangeDataObjectAcive(target, true);
                ActiveObjectFade(target);
                break;
            case ActionEventType.UnactiveObjectFade:
                ASM.ChangeDataObjectAcive(target, false);
                UnactiveObjectFade(target);
                break;
            // The scene change is applied before ChangeDataScene and ChangeDataRoute run, the same
            // order used by ZoomOut and ChangePlace.
            case ActionEventType.ZoomIn:
                ZoomIn(target);
                ASM.ChangeDataScene(); ASM.ChangeDataRoute();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.ZoomOut:
                ZoomOut();
                ASM.ChangeDataScene(); ASM.ChangeDataRoute();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // The approachable flag is kept in two places: in the save data through
            // ChangeDataZoomIn and on the scene entry in chapterSceneList.
            case ActionEventType.ActiveZoomIn:
                ASM.ChangeDataZoomIn(target, true);
                ActiveZoomIn(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.UnActiveZoomIn:
                ASM.ChangeDataZoomIn(target, false);
                UnactiveZoomIn(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // Only the route is re-saved here, not the scene.
            case ActionEventType.UntrackScene:
                UntrackScene();
                ASM.ChangeDataRoute();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.ChangePlace:
                ChangePlace(target);
                ASM.ChangeDataScene(); ASM.ChangeDataRoute();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.CameraIn:
                CameraIn();
                break;
            case ActionEventType.CameraOut:
                CameraOut();
                break;
            // Recording the item with false comes before the inventory removal.
            case ActionEventType.ExhustObject:
                ASM.ChangeDataItem(target, false);
                ExhustObject(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.EndChapter:
                EndChapter();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.Count:
                Count();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.ChangeBG:
                ChangeBackground(target);
                break;
            case ActionEventType.FadeIn:
                FadeIn(target);
                break;
            case ActionEventType.FadeOut:
                FadeOut();
                break;
            case ActionEventType.ShowCutScene:
                ShowCutScene(target);
                break;
            case ActionEventType.HideCutScene:
                HideCutScene();
                break;
            case ActionEventType.AbleInput:
                AbleInput();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.UnableInput:
                UnableInput();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.NoneAction:
                NoneAction();
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // The name is saved even when ChangeGameBGM finds no clip for it and plays nothing.
            case ActionEventType.ChangeGameBGM:
                ASM.ChangeDataBGM(target);
                ChangeGameBGM(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            case ActionEventType.PlayGameEFX:
                PlayGameEFX(target);
                HRManager.instance.MakeMultiactionProgressable();
                break;
            // Every name ConvertToEnum recognises has its own case above, so only None reaches
            // here; nothing is saved and no progress mark is made.
            default:
                Debug.LogWarning("Exception action : " + action);
                break;
        }
    }

    /// <summary>
    /// It replays a multi-action by key with an empty self, skipping PlayAction and its saving.
    /// </summary>
    public void PrevAction(string multiActionKey) {
        MultiAction(multiActionKey, string.Empty);
    }

    /// <summary>
    /// Turning self off before turning target on means that when both keys are equal, the object is
    /// left active.
    /// </summary>
    private void ChangeObject(string target, string self) {
        ChapterEngine.instance.currentScene.SwitchObject(self, false);
        ChapterEngine.instance.currentScene.SwitchObject(target, true);
    }

    /// <summary>
    /// Input and picking are switched off and the item box closed before the conversation box
    /// opens. In this file, AbleInput is the action that turns input and picking back on.
    /// </summary>
    private void Dialogue(string target) {
        Core.instance.input.InGameInputSet(false);
        Core.instance.input.InGamePickingSet(false);
        InGameUI.instance.ItemBox.SetIsOpenItemBox(false);
        DialogueBoxManager.instance.SetDialogueBox(true, DialogueBoxType.conversation, target);
    }

    private void Narration(string target) {
        Core.instance.input.InGameInputSet(false);
        Core.instance.input.InGamePickingSet(false);
        InGameUI.instance.ItemBox.SetIsOpenItemBox(false);
        DialogueBoxManager.instance.SetDialogueBox(true, DialogueBoxType.narration, target);
    }

    /// <summary>
    /// Order: popup first, then the sprite named by the item's "ImageName" entry in ItemList, then
    /// the inventory entry, then the item box, and last the source object is hidden in the scene.
    /// </summary>
    private void GetItem(string target, string self) {
        DialogueBoxManager.instance.SetDialogueBox(true, DialogueBoxType.popupInformation, target);
        Sprite itemImage = SpriteSheetManager.instance.GetInvenItemSpriteByName(GSM.GetValue<ItemList, string>(target, "ImageName"));
        // 인벤토리에 아이템 등록하기
        Core.instance.user.GetInventoryManager().MakeItemInInventory(target, itemImage);
        //팝업창 활성화
        InGameUI.instance.ItemBox.SetIsOpenItemBox(true);

        ChapterEngine.instance.currentScene.SwitchObject(self, false);
    }

    /// <summary>
    /// Same as GetItem without the popupInformation dialogue box.
    /// </summary>
    private void GetItemNoPopup(string target, string self) {
        Sprite itemImage = SpriteSheetManager.instance.GetInvenItemSpriteByName(GSM.GetValue<ItemList, string>(target, "ImageName"));
        // 인벤토리에 아이템 등록하기
        Core.instance.user.GetInventoryManager().MakeItemInInventory(target, itemImage);
        InGameUI.instance.ItemBox.SetIsOpenItemBox(true);

        ChapterEngine.instance.currentScene.SwitchObject(self, false);
    }

    /// <summary>
    /// Same as GetItem but leaves the source object in the scene.
    /// </summary>
    private void GetItemNoSelf(string target) {
        DialogueBoxManager.instance.SetDialogueBox(true, DialogueBoxType.popupInformation, target);
        Sprite itemImage = SpriteSheetManager.instance.GetInvenItemSpriteByName(GSM.GetValue<ItemList, string>(target, "ImageName"));
        // 인벤토리에 아이템 등록하기
        Core.instance.user.GetInventoryManager().MakeItemInInventory(target, itemImage);
        //팝업창 활성화
        InGameUI.instance.ItemBox.SetIsOpenItemBox(true);
    }

    /// <summary>
    /// The minimal variant: it only adds the inventory entry and opens the item box.
    /// </summary>
    private void GetItemNoPopupNoSelf(string target) {
        Sprite itemImage = SpriteSheetManager.instance.GetInvenItemSpriteByName(GSM.GetValue<ItemList, string>(target, "ImageName"));
        // 인벤토리에 아이템 등록하기
        Core.instance.user.GetInventoryManager().MakeItemInInventory(target, itemImage);
        InGameUI.instance.ItemBox.SetIsOpenItemBox(true);
    }

    /// <summary>
    /// 인벤토리에 아이템을 추가시키는 커맨드 함수
    /// GetItemNopPopoupNoSelf랑 다른 점은 인벤토리 추가의 주체(현재 사용중인 펑션으로 추가)
    /// 맨 초기 인벤토리에 아이템을 추가시켜야 할 때 사용한다.
    /// </summary>
    /// <param name="target">추가시킬 아이템의 이름</param>
    public void GetItemNoCommand(string target)
    {
        // Unlike the PlayAction path, nothing is recorded through ASM here, no sound plays and no
        // progress mark is made.
        GetItemNoPopupNoSelf(target);
    }

    private void Information(string target) {
        DialogueBoxManager.instance.SetDialogueBox(true, DialogueBoxType.information, target);
    }

    private void MiniGame(string target) {
        ChapterEngine.instance.ActiveMiniGameScene(target);
    }

    private void MiniGameOut() {
        ChapterEngine.instance.UnActiveMiniGameScene();
    }

    /// <summary>
    /// The main target must carry an ActionObject component; the optional SubTarget, when present,
    /// gets the same forward action.
    /// </summary>
    private void MoveObject(string target) {
        ChapterScene.TargetList targetObj = ChapterEngine.instance.currentScene.GetTargetObjects(target);
        targetObj.Target.GetComponent<ActionObject>().Action();
        if (targetObj.SubTarget != null) {
            targetObj.SubTarget.GetComponent<ActionObject>().Action();
        }
    }

    /// <summary>
    /// Mirror of MoveObject, calling ReverseAction on the target and on any SubTarget.
    /// </summary>
    private void ReverseMoveObject(string target) {
        Debug.Log("hihihihiihih2");
        ChapterScene.TargetList targetObj = ChapterEngine.instance.currentScene.GetTargetObjects(target);
        targetObj.Target.GetComponent<ActionObject>().ReverseAction();
        if (targetObj.SubTarget != null)
        {
            targetObj.SubTarget.GetComponent<ActionObject>().ReverseAction();
        }
    }

    /// <summary>
    /// Same target/sub-target pattern as MoveObject, but through the ShakeObject component.
    /// </summary>
    private void ShackObject(string target) {
        ChapterScene.TargetList targetObj = ChapterEngine.instance.currentScene.GetTargetObjects(target);
        targetObj.Target.GetComponent<ShakeObject>().Action();
        if (targetObj.SubTarget != null) {
            targetObj.SubTarget.GetComponent<ShakeObject>().Action();
        }
    }

    /// <summary>
    /// The default here is an empty string, while PlayAction passes its own self through, which
    /// defaults to null.
    /// </summary>
    private void MultiAction(string target, string self = "") {
        MEI.PlayMutiAction(target, self);
    }

    private void ZoomIn(string target) {
        ChapterEngine.instance.ChangeChapterScene(target, false);
    }

    private void ZoomOut() {
        ChapterEngine.instance.GoBack();
    }

    /// <summary>
    /// It changes the flag on the chapterSceneList entry for target, not on the current scene.
    /// </summary>
    private void ActiveZoomIn(string target) {
        ChapterEngine.instance.chapterSceneList[target].isApproachable = true;
    }

    private void UnactiveZoomIn(string target) {
        ChapterEngine.instance.chapterSceneList[target].isApproachable = false;
    }

    /// <summary>
    /// The trace needs at least two entries: the top one is dropped, and the scene keyed by the new
    /// top becomes current.
    /// </summary>
    private void UntrackScene() {
        ChapterEngine.instance.traceScene.Pop();
        ChapterEngine.instance.currentScene = ChapterEngine.instance.chapterSceneList[ChapterEngine.instance.traceScene.Peek()];
    }

    private void ChangePlace(string target) {
        ChapterEngine.instance.ChangeChapterPlace(target);
    }

    private void ActiveObject(string target) {
        ChapterEngine.instance.currentScene.SwitchObject(target, true);
    }

    private void UnactiveObject(string target) {
        ChapterEngine.instance.currentScene.SwitchObject(target, false);
    }

    /// <summary>
    /// The target name is passed on to FadeObject as well as being used to find the objects.
    /// </summary>
    private void ActiveObjectFade(string target) {
        ChapterScene.TargetList targetObj = ChapterEngine.instance.currentScene.GetTargetObjects(target);
        targetObj.Target.GetComponent<FadeObject>().ActiveObjectFade(target);
        if (targetObj.SubTarget != null) {
            targetObj.SubTarget.GetComponent<FadeObject>().ActiveObjectFade(target);
        }
    }

    private void UnactiveObjectFade(string target) {
        ChapterScene.TargetList targetObj = ChapterEngine.instance.currentScene.GetTargetObjects(target);
        targetObj.Target.GetComponent<FadeObject>().UnActiveObjectFade(target);
        if (targetObj.SubTarget != null) {
            targetObj.SubTarget.GetComponent<FadeObject>().UnActiveObjectFade(target);
        }
    }

    /// <summary>
    /// The default empty name is never used inside this file, because PlayAction always passes
    /// target.
    /// </summary>
    private void ExhustObject(string target = "") {
        Core.instance.user.GetInventoryManager().ExhustObject(target);
    }

    /// <summary>
    /// The clear is stored on the user before the lobby load starts; the fun page is then opened
    /// and told which chapter was cleared.
    /// </summary>
    private void EndChapter() {
        Core.instance.user.CurrentChapterClear = LoadSceneManager.instance.curChapter;
        LoadSceneManager.instance.LoadScene(SceneName.Lobby, false);
        InGameUI.instance.OpenFunPage();
        InGameUI.instance.FunPage.ReportChapterClear(LoadSceneManager.instance.curChapter);
    }

    /// <summary>
    /// It does nothing when no paper game engine instance exists.
    /// </summary>
    private void Count() {
        if (PaperGameEngine.paperInstance != null) {
            PaperGameEngine.paperInstance.Count();
        }
    }

    private void ChangeBackground(string target) {
        InGameUI.instance.background.ChangeBackground(target);
    }

    private void FadeIn(string target) {
        InGameUI.instance.background.FadeInBackground(target);
    }

    private void FadeOut() {
        InGameUI.instance.background.FadeOutBackground(true);
    }

    private void ShowCutScene(string target) {
        InGameUI.instance.cutScene.ShowCutScene(target);
    }

    private void HideCutScene() {
        InGameUI.instance.cutScene.HideCutScene();
    }

    private void AbleInput() {
        Core.instance.input.InGameInputSet(true);
        Core.instance.input.InGamePickingSet(true);
    }

    private void UnableInput() {
        Core.instance.input.InGameInputSet(false);
        Core.instance.input.InGamePickingSet(false);
    }

    /// <summary>
    /// When the lookup fails, the current music keeps playing and no error is raised.
    /// </summary>
    private void ChangeGameBGM(string target) {
        AudioClip newBGM;
        if (Core.instance.SRM.GetAudioData(target, out newBGM))
            SoundManager.instance.PlayGameBGM(newBGM);
    }

    /// <summary>
    /// This one name is routed to the looping step sound, with no audio lookup; every other name is
    /// looked up and played only if found.
    /// </summary>
    private void PlayGameEFX(string target) {
        if (target != "WalkingBackSteatRepeat") {
            AudioClip newEFX;
            if (Core.instance.SRM.GetAudioData(target, out newEFX))
                SoundManager.instance.PlayGameEFX(newEFX);
        }
        else {
            SoundManager.instance.PlaySteps();
        }
    }

    private void CameraIn()
    {
        ChapterEngine.instance.CameraIn();
    }
    private void CameraOut()
    {
        ChapterEngine.instance.CameraOut();
    }

    /// <summary>
    /// It is empty on purpose, so that "noneaction" counts as a known action that only marks
    /// progress.
    /// </summary>
    private void NoneAction() {

    }
}
