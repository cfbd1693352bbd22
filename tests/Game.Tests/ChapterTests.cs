/*
 * Plays chapter 0 as the game builds it, using taps, drags and direct HRManager.PlayAction calls.
 * The tests assert on the chapter engine, the saved data in Saved, the chain player MEI, input
 * flags, UI and sound. The first test starts from ToChapter(0) and plays the opening narration
 * itself; the other chapter tests start from PlayChapter0. ChapterActionTests can also replace the
 * multi-action table with rows written in the test, to check how chains wait between rows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 0 as the start builds it, played through taps.</summary>
public class ChapterTests : GameTest
{
    static ChapterEngine Engine => ChapterEngine.instance;

    static bool Shown(string name) => Program.Find(name) != null;
    /// <summary>
    /// This is the information box text, where Information actions and item descriptions appear.
    /// </summary>
    static string Info => DialogueBoxManager.instance.informationBoxController.dialogueText.text;

    [Fact]
    public void ScenesZoomGoBackChangePlaceAndOpenAMinigame()
    {
        var engine = ToChapter(0);
        // During the opening narration the narration box shows its first line and input is
        // switched off.
        Assert.True(Host.RunUntil(() => Program.Find("NarrationButton") != null, 300));
        Assert.Equal("I woke up in a strange room.", DialogueBoxManager.instance.narrationBoxController.narrationText.text);
        Assert.False(Core.instance.input.inputEnable);
        Tap("NarrationButton");
        // Tapping the narration lets the opening chain run to its end. After that, input and
        // picking are both on and the engine is in GameFlow.
        Assert.True(Host.RunUntil(() => !MEI.IsPlayingMultiaction, 300));
        Assert.True(Core.instance.input.inputEnable && Core.instance.input.pickingEnable);
        Assert.Equal(InGameStep.GameFlow, engine.GameProcess);
        // traceScene is the scene history, newest first. At the start it holds only Room, and no
        // back button is shown at that root.
        Assert.Equal(new[] { "Room" }, engine.traceScene);
        Assert.False(engine.minigameSceneList["CH0_NumberLock"].gameObject.activeSelf);
        Assert.False(Shown("BtnBack"));

        // Zooming into DeskView pushes it in front of Room, and BtnBack pops it again. Going back
        // also stores Room as the autosave's current scene.
        Tap("Desk");
        Assert.Equal("DeskView", engine.currentScene.name);
        Assert.Equal(new[] { "DeskView", "Room" }, engine.traceScene);
        Host.Frame();
        Tap("BtnBack");
        Assert.Equal("Room", engine.currentScene.name);
        Assert.Equal(new[] { "Room" }, engine.traceScene);
        Assert.Equal("Room", Core.instance.ASM.Data.currentScene);

        // Safe opens the CH0_NumberLock minigame within two frames. While it is open the chapter
        // scene is hidden and ASM.IsOnMini is set. BackFromMinigame reverses both and turns
        // picking back on.
        Tap("Safe");
        Host.Frames(2);
        Assert.True(engine.currentMinigameScene.gameObject.activeSelf && Shown("BackFromMinigame"));
        Assert.False(engine.currentScene.gameObject.activeSelf);
        Assert.True(Core.instance.ASM.IsOnMini);
        Tap("BackFromMinigame");
        Assert.False(engine.currentMinigameScene.gameObject.activeSelf || Shown("BackFromMinigame"));
        Assert.True(engine.currentScene.gameObject.activeSelf && Core.instance.input.pickingEnable);

        // Window changes place instead of zooming. The history is reset to Hall alone, so no back
        // button appears even after a frame.
        Tap("Window");
        Assert.Equal("Hall", engine.currentScene.name);
        Assert.Equal(new[] { "Hall" }, engine.traceScene);
        Host.Frame();
        Assert.False(Shown("BtnBack"));
    }

    [Fact]
    public void CameraInAndOutPulseTheZoomAndLetTheChainGoOn()
    {
        PlayChapter0();
        var cam = Core.instance.input.GameCam;
        float size = cam.orthographicSize;
        foreach (var action in new[] { "CameraIn", "CameraOut" })
        {
            // Progressable is cleared first so the test can see the camera action set it again
            // once it ends.
            MEI.IsProgressable = false;
            HRManager.instance.PlayAction(action, "");
            Host.Frames(5);
            // Five frames in, CameraIn must have shrunk the orthographic size below its start, and
            // CameraOut must not have.
            Assert.Equal(action == "CameraIn", cam.orthographicSize < size);
            Assert.False(MEI.IsProgressable);
            Assert.True(Host.RunUntil(() => MEI.IsProgressable, 120));
            // The zoom is a pulse: once progression is released the size is back to its start.
            // BG_Main is left at alpha 1 after CameraIn and at 0 after CameraOut.
            Assert.Equal(size, cam.orthographicSize);
            Assert.Equal(action == "CameraIn" ? 1f : 0f, InGameUI.instance.background.BG_Main.color.a);
        }
    }
}

public class ChapterInputTests : GameTest
{
    [Fact]
    public void DragsMoveTheCameraByTheScenesMoveTypeAndTapsPick()
    {
        var engine = PlayChapter0();
        var pivot = engine.currentScene.camPivot.transform;
        var middle = new Vector2(640, 360);

        // The pivot is placed at z = 1 so the test can show that a drag in Room changes x but
        // never z.
        pivot.position = new Vector3(0, 0, 1);
        // A 20-pixel leftward drag from screen centre must move the pivot to x = +2, against the
        // drag direction. Room still has to be the current scene afterwards, so the drag did not
        // pick anything.
        Host.Drag(middle, middle + new Vector2(-20, 0));
        Assert.Equal(2f, pivot.position.x, 3);
        Assert.Equal(1f, pivot.position.z);
        Assert.Equal("Room", engine.currentScene.name);

        Tap("Desk");
        var deskPivot = engine.currentScene.camPivot.transform;
        // In DeskView a 100-pixel vertical drag must leave the pivot at x = -1.
        Host.Drag(middle, middle + new Vector2(0, 100));
        Assert.Equal(-1f, deskPivot.position.x, 3);
        engine.GoBack();

        Tap("Window");
        var hall = engine.currentScene.camPivot.transform;
        // Hall turns instead of sliding. A 128-pixel rightward drag must give a yaw of -3 degrees,
        // which eulerAngles reports as 357 because it stays in the 0 to 360 range.
        Host.Drag(middle, middle + new Vector2(128, 0));
        Assert.Equal(360f - 3f, hall.eulerAngles.y, 2);

        var input = Core.instance.input;
        hall.position = new Vector3(0, 0, 1);
        // Switching to CameraMoveType.Fix leaves the pivot position alone (z is still 1). After
        // that a 300-pixel drag no longer changes the yaw from 357.
        input.InGameInputSet(input.GameCam, input.CenterPivot, CameraMoveType.Fix);
        Assert.Equal(1f, hall.position.z);
        Host.Drag(middle, middle + new Vector2(-300, 0));
        Assert.Equal(360f - 3f, hall.eulerAngles.y, 2);
        // Taps still pick under Fix: hitting HallDoor starts a multi-action chain.
        Host.Tap(Host.ScreenPoint(Program.Find("HallDoor"), input.GameCam));
        Assert.True(HRManager.instance.MEI.IsPlayingMultiaction);
    }
}

public class ChapterActionTests : GameTest
{
    static string Info => DialogueBoxManager.instance.informationBoxController.dialogueText.text;

    [Fact]
    public void ObjectsMoveShakeSwitchAndFadeAsTheirRowsSay()
    {
        var engine = PlayChapter0();
        var drawer = Program.Find("Drawer");
        // While the drawer moves, picking is off. Once doneAction is set, the drawer sits at (2,
        // -2, 0), picking is back on, and the drawer is listed in objMoveData.
        Tap("Drawer");
        Assert.False(Core.instance.input.pickingEnable);
        Assert.True(Host.RunUntil(() => drawer.GetComponent<ActionObject>().doneAction, 60));
        Assert.Equal(new Vector3(2, -2, 0), drawer.transform.position);
        Assert.True(Core.instance.input.pickingEnable);
        Assert.Contains("Drawer", Saved.objMoveData);
        // The second tap reverses at once to (2, -1, 0), drops the drawer from objMoveData, and
        // releases progression in the same frame.
        MEI.IsProgressable = false;
        Tap("Drawer");
        Assert.Equal(new Vector3(2, -1, 0), drawer.transform.position);
        Assert.DoesNotContain("Drawer", Saved.objMoveData);
        Assert.True(MEI.IsProgressable);
        // MoveObject and ReverseMoveObject issued back to back in one frame must still leave
        // picking enabled.
        HRManager.instance.PlayAction("MoveObject", "Drawer");
        HRManager.instance.PlayAction("ReverseMoveObject", "Drawer");
        Assert.True(Core.instance.input.pickingEnable);

        var painting = Program.Find("Painting");
        MEI.IsProgressable = false;
        Tap("Painting");
        // The painting shakes: it must leave (-2, 2, 0) and be exactly back there by the time
        // progression is released.
        Assert.True(Host.RunUntil(() => painting.transform.position != new Vector3(-2, 2, 0), 60));
        Assert.True(Host.RunUntil(() => MEI.IsProgressable, 120));
        Assert.Equal(new Vector3(-2, 2, 0), painting.transform.position);

        // Tapping Lamp swaps Lamp for LampOn and records both states in objActiveData.
        Tap("Lamp");
        Assert.Null(Program.Find("Lamp"));
        Assert.NotNull(Program.Find("LampOn"));
        Assert.False(Saved.objActiveData["Lamp"]);
        Assert.True(Saved.objActiveData["LampOn"]);
        var lampOn = Program.Find("LampOn");
        // Tapping LampOn fades it out. Ten frames in, its alpha must be strictly between 0.01 and
        // 0.99. It then ends inactive and is saved as false. ActiveObjectFade brings it back to
        // full alpha and active.
        Tap("LampOn");
        Host.Frames(10);
        Assert.InRange(lampOn.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Assert.True(Host.RunUntil(() => !lampOn.activeSelf, 60));
        Assert.False(Saved.objActiveData["LampOn"]);
        HRManager.instance.PlayAction("ActiveObjectFade", "LampOn");
        Assert.True(Host.RunUntil(() => lampOn.GetComponent<SpriteRenderer>().color.a == 1f, 60));
        Assert.True(lampOn.activeSelf);

        // The plain UnActiveObject and ActiveObject actions switch the painting in the same call,
        // with no fade.
        HRManager.instance.PlayAction("UnActiveObject", "Painting");
        Assert.False(painting.activeSelf);
        HRManager.instance.PlayAction("ActiveObject", "Painting");
        Assert.True(painting.activeSelf);
    }

    [Fact]
    public void ConditionsPickTheRowThatHolds()
    {
        var engine = PlayChapter0();
        // The door's message is chosen by which condition row holds. Lighting the lamp does not
        // change it. Opening the drawer (40 frames covers the move) changes it to the key message.
        Tap("Door");
        Assert.Equal("The door is locked.", Info);
        Tap("Lamp");
        Tap("Door");
        Assert.Equal("The door is locked.", Info);
        Tap("Drawer");
        Host.Frames(40);
        Tap("Door");
        Assert.Equal("A key is needed.", Info);

        // With zoom-in turned off for DeskView, tapping Desk shows the unreachable message and
        // stays in Room. ActiveZoomIn stores true in zoomInData, and the zoom then works.
        HRManager.instance.PlayAction("UnActiveZoomIn", "DeskView");
        Tap("Desk");
        Assert.Equal("The desk cannot be reached.", Info);
        Assert.Equal("Room", engine.currentScene.name);
        HRManager.instance.PlayAction("ActiveZoomIn", "DeskView");
        Assert.True(Saved.zoomInData["DeskView"]);
        Tap("Desk");
        Assert.Equal("DeskView", engine.currentScene.name);

        // The first Letter tap picks up the item. With Item_Letter selected and the letter object
        // reactivated, a tap shows the letter's description instead.
        Tap("Letter");
        Assert.Contains("Item_Letter", Saved.itemData);
        Core.instance.user.currentSelectObject = "Item_Letter";
        HRManager.instance.PlayAction("ActiveObject", "Letter");
        Tap("Letter");
        Assert.Equal("An old letter.", Info);

        engine.GoBack();
        Tap("Safe");
        Host.Frames(2);
        var safe = engine.currentMinigameScene;
        Assert.True(safe.gameObject.activeSelf);
        // Pressing UpBtn_0 twice and UpBtn_1 once solves the lock, and the minigame closes itself.
        // The inventory stays at the letter alone, and the safe then reports itself empty.
        foreach (var b in new[] { "UpBtn_0", "UpBtn_0", "UpBtn_1" })
            Press(b, safe.sceneCam);
        Assert.True(Host.RunUntil(() => !safe.gameObject.activeSelf, 300));
        Assert.Equal(new[] { "Item_Letter" }, Saved.itemData);
        Tap("Safe");
        Assert.Equal("The safe is empty.", Info);
    }

    [Fact]
    public void EveryOtherActionTypeDoesItsPart()
    {
        var engine = PlayChapter0();
        var ui = InGameUI.instance;
        // play calls PlayAction directly, skipping taps and conditions, so each action type can be
        // checked on its own.
        var play = (System.Action<string, string>)((action, target) => HRManager.instance.PlayAction(action, target));

        play("UnableInput", "");
        Assert.False(Core.instance.input.inputEnable || Core.instance.input.pickingEnable);
        play("AbleInput", "");
        Assert.True(Core.instance.input.inputEnable && Core.instance.input.pickingEnable);

        // NoneAction and Count both release progression at once. Progressable is cleared before
        // each so the release can be seen.
        MEI.IsProgressable = false;
        play("NoneAction", "");
        Assert.True(MEI.IsProgressable);
        MEI.IsProgressable = false;
        play("Count", "");
        Assert.True(MEI.IsProgressable);

        // ChangeGameBGM starts the BGM source and saves the clip name. PlayGameEFX must leave a
        // one-shot queued on at least one effect source.
        play("ChangeGameBGM", "Get_Item");
        Assert.True(SoundManager.instance.bgm.isPlaying);
        Assert.Equal("Get_Item", Saved.BGM);
        play("PlayGameEFX", "Get_Item");
        Assert.Contains(SoundManager.instance.efx, s => s.oneShots.Count > 0);

        // ChangeBG swaps BG_Main's sprite at once and shows BG_Sub. FadeIn starts nearly
        // transparent, and 40 frames later BG_Main is opaque with the new sprite while BG_Sub has
        // faded to 0.
        play("ChangeBG", "White");
        Assert.Equal("White", ui.background.BG_Main.sprite.name);
        Assert.True(ui.background.BG_Sub.gameObject.activeSelf);
        play("FadeIn", "Black");
        Assert.True(ui.background.BG_Main.color.a < 0.1f);
        Host.Frames(40);
        Assert.Equal("Black", ui.background.BG_Main.sprite.name);
        Assert.Equal(1f, ui.background.BG_Main.color.a);
        Assert.Equal(0f, ui.background.BG_Sub.color.a);
        play("FadeOut", "");
        Host.Frames(40);
        Assert.Equal(0f, ui.background.BG_Main.color.a);
        // The cut scene image fades to full alpha and back to 0 over 40 frames each.
        play("ShowCutScene", "Cut1");
        Host.Frames(40);
        Assert.Equal(1f, ui.cutScene.Image_CutScene.color.a);
        play("HideCutScene", "");
        Host.Frames(40);
        Assert.Equal(0f, ui.cutScene.Image_CutScene.color.a);

        // Both item actions add their items to itemData in call order, a popup is open afterwards,
        // and the scene's Desk object stays in place.
        play("GetItemNoPopupSelf", "Item_Key");
        play("GetItemNoSelf", "Item_Letter");
        Assert.NotNull(Program.Find("PopupInformationBox"));
        Assert.Equal(new[] { "Item_Key", "Item_Letter" }, Saved.itemData);
        Assert.NotNull(Program.Find("Desk"));

        // UntrackScene drops the current DeskView entry and returns to Room, leaving Room as the
        // only history entry.
        engine.ChangeChapterScene("DeskView");
        play("UntrackScene", "");
        Assert.Equal(new[] { "Room" }, engine.traceScene);
        Assert.Equal("Room", engine.currentScene.name);

        // ShakeObject has no assertion; the test only needs it to run within the sequence.
        play("ShakeObject", "Painting");

        play("Dialogue", "Dlg_Note_01");
        Assert.NotNull(Program.Find("ConversationBox"));
        // Opening a narration closes the conversation box that the Dialogue action opened.
        play("Narration", "Nar_Intro");
        Assert.NotNull(Program.Find("NarrationBox"));
        Assert.Null(Program.Find("ConversationBox"));
        // An unknown action name is logged as an exception line carrying that name, and the test
        // carries on.
        play("Bogus", "");
        Assert.Contains(Debug.lines, l => l.Contains("Exception action : Bogus"));
    }

    internal static MultiActionEventInfo Chain(string rows)
    {
        // The whole MultiActionList table is replaced with a JSON object made of the given rows.
        // The returned MEI is the same chain player the game uses.
        Core.instance.GSM.SetScriptData("MultiActionList.json", "{" + rows + "}");
        return MEI;
    }

    /// <summary>
    /// Every field is written as a JSON string, numbers included. For example, Row("E", "F", 3,
    /// "UnActiveObject", "Lamp", 1f) gives
    /// "E":{"Index":"E","NextIndex":"F","DelayType":"3","DelayValue":"1","ActionEventType":"UnActiveObject","ActTarget":"Lamp"}.
    /// </summary>
    internal static string Row(string key, string next, int delay, string action, string target, float value = 0) =>
        $"\"{key}\":{{\"Index\":\"{key}\",\"NextIndex\":\"{next}\",\"DelayType\":\"{delay}\",\"DelayValue\":\"{value}\",\"ActionEventType\":\"{action}\",\"ActTarget\":\"{target}\"}}";

    [Fact]
    public void ChainRowsWaitAsTheirDelayTypeSays()
    {
        PlayChapter0();
        var mei = Chain(string.Join(",",
            Row("A", "B", 0, "UnableInput", ""),
            Row("B", "C", 0, "ActiveObject", "LampOn"),
            Row("C", "D", 1, "MoveObject", "Drawer"),
            Row("D", "E", 1, "Information", "Info_DoorLocked"),
            Row("E", "F", 3, "UnActiveObject", "Lamp", 1f),
            Row("F", "end", 2, "AbleInput", "")));
        // Expected timing: the two type-0 rows apply within one frame. The information box appears
        // only after the drawer move finishes. The type-3 row with value 1 removes Lamp between 30
        // and 70 frames later. The chain then holds, with input still off, until a tap, after
        // which AbleInput has run and the chain ends.
        mei.PlayMutiAction("A");
        Host.Frame();
        Assert.True(Program.Find("LampOn") != null && !Core.instance.input.inputEnable);
        var drawer = Program.Find("Drawer").GetComponent<ActionObject>();
        Assert.Null(Program.Find("InformationBox"));
        Assert.True(Host.RunUntil(() => drawer.doneAction, 60));
        Host.Frames(2);
        Assert.NotNull(Program.Find("InformationBox"));
        Host.Frames(30);
        Assert.NotNull(Program.Find("Lamp"));
        Host.Frames(40);
        Assert.Null(Program.Find("Lamp"));
        Host.Frames(60);
        Assert.True(mei.IsPlayingMultiaction);
        Assert.False(Core.instance.input.inputEnable);
        Host.Tap(new Vector2(5, 5));
        Assert.True(Host.RunUntil(() => !mei.IsPlayingMultiaction, 30));
        Assert.True(Core.instance.input.inputEnable);

        // A chain that reverses the drawer and then waits with type 1 must finish within 30 frames
        // and leave doneAction cleared.
        Chain(Row("R", "S", 0, "ReverseMoveObject", "Drawer") + "," + Row("S", "end", 1, "NoneAction", ""));
        mei.PlayMutiAction("R");
        Assert.True(Host.RunUntil(() => !mei.IsPlayingMultiaction, 30));
        Assert.False(drawer.doneAction);
    }
}

public class ChapterUITests : GameTest
{

    [Fact]
    public void AConversationTypesEachLineCompletesOnTapAndAdvances()
    {
        PlayChapter0();
        var box = DialogueBoxManager.instance.conversationBoxController;
        Tap("Desk");
        // Tapping Note opens the conversation and blocks picking. The first speaker's portrait is
        // shown on the left, while the Right slot is active and the Left slot is not.
        MEI.IsProgressable = false;
        Tap("Note");
        Assert.False(Core.instance.input.pickingEnable);
        Assert.Equal("Dan", box.nameText.text);
        Assert.Equal("Dan_Default", box.T_Left.sprite.name);
        Assert.True(box.T_Left.gameObject.activeSelf && box.Right.gameObject.activeSelf && !box.Left.gameObject.activeSelf);
        // The line is typed out over frames, so it is incomplete at first. One tap completes it,
        // and the next tap moves on to the second speaker, whose portrait is on the right.
        Assert.NotEqual("What is this?", box.dialogueText.text);
        Tap("DialogueButton");
        Assert.Equal("What is this?", box.dialogueText.text);
        Tap("DialogueButton");
        Assert.Equal("Eva", box.nameText.text);
        Assert.Equal("Eva_Smile", box.T_Right.sprite.name);
        Host.Frames(30);
        Assert.Equal("A note.", box.dialogueText.text);
        // Three more taps end the conversation. The box is gone, progression is released, picking
        // is back, and the manager no longer reports a conversation.
        Tap("DialogueButton");
        Tap("DialogueButton");
        Tap("DialogueButton");
        Assert.Null(Program.Find("ConversationBox"));
        Assert.True(MEI.IsProgressable && Core.instance.input.pickingEnable);
        Assert.False(DialogueBoxManager.instance.CheckingConversationOn());
    }

    [Fact]
    public void ItemsArePickedSelectedShownAndUsedUp()
    {
        var engine = PlayChapter0();
        var ui = InGameUI.instance;
        Tap("Desk");
        // Picking up the key removes the scene object, fills the popup with the item's name,
        // description and sprite, and opens the item box with an Item_Key entry. One item makes
        // the list content 100 high.
        Tap("Key");
        Assert.Null(Program.Find("Key"));
        var popup = DialogueBoxManager.instance.popupInformationBoxController;
        Assert.Equal("Key", popup.itemNameText.text);
        Assert.Equal("A small key.", popup.explanationText.text);
        Assert.Equal("Item_Key", popup.popupImage.sprite.name);
        Assert.True(ui.ItemBox.GetIsOpenItemBox());
        var item = Program.Find("Item_Key");
        Assert.Equal("Item_Key", item.GetComponent<InventoryItem>().GetName());
        Assert.Equal(100f, Program.Find("Content").GetComponent<RectTransform>().sizeDelta.y);
        Tap("PopupButton");
        Assert.Null(Program.Find("PopupInformationBox"));

        // Tapping the inventory entry selects it, shows its description in the information box and
        // adds an outline. The box has closed itself by 200 frames later.
        Tap("Item_Key");
        Assert.Equal("Item_Key", Core.instance.user.currentSelectObject);
        Assert.Equal("A small key.", DialogueBoxManager.instance.informationBoxController.dialogueText.text);
        Assert.NotNull(Program.Find("Outline"));
        Host.Frames(200);
        Assert.Null(Program.Find("InformationBox"));
        Tap("BtnClose");
        Assert.False(ui.ItemBox.GetIsOpenItemBox());
        Tap("BtnOpen");
        Assert.True(ui.ItemBox.GetIsOpenItemBox());

        engine.GoBack();
        // Using the selected key on the door hides the inventory entry within 10 frames. It also
        // removes the key from itemData, clears the selection, and shrinks the list content back
        // to 0.
        Tap("Door");
        Assert.True(Host.RunUntil(() => !item.activeSelf, 10));
        Assert.DoesNotContain("Item_Key", Saved.itemData);
        Assert.Equal(string.Empty, Core.instance.user.currentSelectObject);
        Assert.Equal(0f, Program.Find("Content").GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void ScreenEffectsAndTheTouchTrail()
    {
        PlayChapter0();
        var effects = EffectManager.instance;
        var cam = Core.instance.input.GameCam.transform;
        // Shake counts the frames from starting a shake until the camera has left (0, 0, -10) and
        // come back to it.
        int Shake()
        {
            int start = Time.frameCount;
            effects.PlayEffect("CameraShake");
            Assert.True(Host.RunUntil(() => cam.localPosition != new Vector3(0, 0, -10), 30));
            Assert.True(Host.RunUntil(() => cam.localPosition == new Vector3(0, 0, -10), 300));
            return Time.frameCount - start;
        }
        // A shake is restarted two frames into another, and that overlapped run is measured too. A
        // clean shake after that must last exactly as long as the first.
        int frames = Shake();
        effects.PlayEffect("CameraShake");
        Host.Frames(2);
        Shake();
        Assert.Equal(frames, Shake());
        // Bleeding enables its image, disables it within 60 frames, and leaves its colour red.
        // FadeIn ends with the blinder disabled at alpha 0.
        effects.PlayEffect("Bleeding");
        Host.Frames(10);
        Assert.True(effects.bleed.imgEffect.enabled);
        Assert.True(Host.RunUntil(() => !effects.bleed.imgEffect.enabled, 60));
        Assert.Equal(Color.red, effects.bleed.imgEffect.color);
        effects.PlayEffect("FadeIn");
        Assert.True(Host.RunUntil(() => !effects.fadeinout.imgBlinder.enabled, 60));
        Assert.Equal(0f, effects.fadeinout.imgBlinder.color.a);

        EffectUI.instance.gameObject.SetActive(true);
        var pointers = EffectUI.instance.pointers;
        // Holding at (100, 100) for 30 frames and releasing leaves three trail pointers active,
        // with the third at the press point. All of them are inactive 40 frames later.
        Host.MouseDown(new Vector2(100, 100));
        Host.Frames(30);
        Host.MouseUp(new Vector2(100, 100));
        Host.Frame();
        Assert.Equal(3, pointers.Count(p => p.gameObject.activeSelf));
        Assert.Equal(new Vector3(100, 100, 0), pointers[2].transform.position);
        Host.Frames(40);
        Assert.DoesNotContain(pointers, p => p.gameObject.activeSelf);
    }

    [Fact]
    public void ThePausePageStepsPausesTheMusicAndResumes()
    {
        PlayChapter0();
        // BGM is started first so the test can see pause stop it and Escape resume it.
        Core.instance.SRM.GetAudioData("Get_Item", out var clip);
        SoundManager.instance.PlayGameBGM(clip);
        var pause = InGameUI.instance.Pause;
        Tap("BtnPause");
        Assert.False(SoundManager.instance.bgm.isPlaying);
        Assert.Equal("Pause", pause.title.text);
        Assert.True(Program.Find("BtnRemoveAD") != null && Program.Find("BtnDonate") != null);
        // The last-dialogue page retitles the pause panel, and BtnBack restores the Pause title.
        Tap("BtnLastDialogue");
        Assert.Equal("Prologue", pause.title.text);
        Tap("BtnBack");
        Assert.Equal("Pause", pause.title.text);
        Escape();
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(SoundManager.instance.bgm.isPlaying);

        Escape();
        Assert.True(pause.gameObject.activeSelf);
        // The second hint's content loads asynchronously, so its panel is waited on for up to 600
        // frames. Each BtnBack then closes one level: first the content, then the hint list.
        Tap("BtnHint");
        Tap("HintListButton(Clone) 1");
        Assert.True(Host.RunUntil(() => InGameUI.instance.HintList.ImgHintContent.gameObject.activeSelf, 600));
        Assert.Equal("The map", InGameUI.instance.HintList.ImgHintContent.txtTitle.text);
        Tap("BtnBack");
        Assert.False(InGameUI.instance.HintList.ImgHintContent.gameObject.activeSelf);
        Tap("BtnBack");
        // BtnTitle asks for confirmation under the To Title heading, and BtnYes returns to Main.
        Tap("BtnTitle");
        Assert.Equal("To Title", pause.title.text);
        Tap("BtnYes");
        Assert.True(Program.InScene(SceneName.Main));
    }

    [Fact]
    public void TheEndOfTheChapterSavesTheClearAsksOnceAndReachesTheLobby()
    {
        // Takes the key from the desk, goes back, selects the key and uses it on the door, which
        // must end the chapter in the Lobby.
        void OpenTheDoor(ChapterEngine engine)
        {
            Tap("Desk");
            Tap("Key");
            Tap("PopupButton");
            engine.GoBack();
            Tap("Item_Key");
            Tap("Door");
            Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Lobby), 600));
        }
        OpenTheDoor(PlayChapter0());
        // Clearing stores chapter 0 as cleared and records a chapter_Clear analytics event for
        // chapter 0. The lobby shows the fun page while the in-game UI is off.
        Assert.Equal(0, Core.instance.user.CurrentChapterClear);
        Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == "chapter_Clear" && (int)e.data["Chapter"] == 0);
        var page = InGameUI.instance.FunPage;
        Assert.True(page.gameObject.activeInHierarchy);
        Assert.False(InGameUI.instance.gameObject.activeInHierarchy);
        // Going to review marks the page as asked, closes it, stores ReviewGo = 1 and opens the
        // store page. The Complete mark is shown after this.
        Tap("BtnFun");
        Tap("BtnReviewGo");
        Assert.True(page.IsAsked);
        Assert.False(page.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewGo"));
        Assert.StartsWith("https://play.google.com/store/apps/details", Application.openedURLs.Last());
        Assert.NotNull(Program.Find("Complete"));

        // The chapter is replayed from the lobby to the same ending. The fun page must not open a
        // second time.
        Tap("Button 0");
        Assert.True(Host.RunUntil(() => Program.Find("NarrationButton") != null, 600));
        Tap("NarrationButton");
        Assert.True(Host.RunUntil(() => !MEI.IsPlayingMultiaction, 300));
        OpenTheDoor(ChapterEngine.instance);
        Assert.False(page.gameObject.activeSelf);
    }

    [Fact]
    public void TheEndingCreditsRollThenATouchReturnsToMain()
    {
        PlayChapter0();
        // The hall door starts the ending credits and hides the in-game UI. The credits hold in
        // the chapter scene until a press, which returns to Main with the clear count still at 0.
        Tap("Window");
        Tap("HallDoor");
        Assert.True(Host.RunUntil(() => Program.Find("EndingCredit") != null, 60));
        Assert.False(InGameUI.instance.gameObject.activeSelf);
        Host.Frames(60);
        Assert.True(Program.InScene(SceneName.Chapter_0));
        Host.MouseDown(new Vector2(10, 10));
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Main), 600));
        Host.MouseUp(new Vector2(10, 10));
        Assert.Equal(0, Core.instance.user.CurrentChapterClear);
    }
}

public class ContinueTests : GameTest
{
    [Fact]
    public void AContinuedChapterRestoresWhatTheAutosaveKept()
    {
        PlayChapter0();
        // Several kinds of saved state are built up: an active swap, a finished move, a disabled
        // zoom-in, BGM, and a held item while in DeskView. The host is then paused before leaving
        // the chapter.
        Tap("Lamp");
        Tap("Drawer");
        Host.Frames(40);
        HRManager.instance.PlayAction("UnActiveZoomIn", "Hall");
        HRManager.instance.PlayAction("ChangeGameBGM", "Get_Item");
        Tap("Desk");
        Tap("Key");
        Tap("PopupButton");
        Host.Pause(true);

        InGameUI.instance.Pause.OnClickBtnLobby();
        Host.Frames(2);
        Host.RunUntil(() => !Program.Loading(), 3000);
        // The BGM is stopped by hand so that seeing it play after Continue shows the restore
        // started it.
        SoundManager.instance.bgm.Stop();
        Tap("Button 0");
        Tap("BtnContinue");
        Assert.True(Host.RunUntil(() => ChapterEngine.instance != null && ChapterEngine.instance.GameProcess == InGameStep.GameFlow, 600));
        var engine = ChapterEngine.instance;

        // Continue must put back the scene history, the picked item, the disabled Hall zoom, the
        // music and the input flags. After going back, Room must show the lamp swap and the drawer
        // at its moved position with doneAction set.
        Assert.Equal("DeskView", engine.currentScene.name);
        Assert.Equal(new[] { "DeskView", "Room" }, engine.traceScene);
        Assert.Null(Program.Find("Key"));
        Assert.NotNull(Program.Find("Item_Key"));
        Assert.False(engine.chapterSceneList["Hall"].isApproachable);
        Assert.True(SoundManager.instance.bgm.isPlaying);
        Assert.True(Core.instance.input.inputEnable && Core.instance.input.pickingEnable);
        engine.GoBack();
        Assert.Null(Program.Find("Lamp"));
        Assert.NotNull(Program.Find("LampOn"));
        Assert.Equal(new Vector3(2, -2, 0), Program.Find("Drawer").transform.position);
        Assert.True(Program.Find("Drawer").GetComponent<ActionObject>().doneAction);
    }
}
