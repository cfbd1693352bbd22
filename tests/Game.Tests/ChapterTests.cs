using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 0 as the start builds it, played through taps.</summary>
public class ChapterTests : GameTest
{
    static ChapterEngine Engine => ChapterEngine.instance;
    static MultiActionEventInfo MEI => HRManager.instance.MEI;

    /// <summary>Starts chapter 0 and closes its intro narration, after which input is on.</summary>
    static ChapterEngine Play()
    {
        var engine = ToChapter(0);
        Assert.True(Host.RunUntil(() => Program.Find("NarrationButton") != null, 300));
        Assert.Equal("I woke up in a strange room.", DialogueBoxManager.instance.narrationBoxController.narrationText.text);
        Assert.False(Core.instance.input.inputEnable);
        Tap("NarrationButton");
        Assert.True(Host.RunUntil(() => !MEI.IsPlayingMultiaction, 300));
        Assert.True(Core.instance.input.inputEnable && Core.instance.input.pickingEnable);
        return engine;
    }

    static bool Shown(string name) => Program.Find(name) != null;
    static string Info => DialogueBoxManager.instance.informationBoxController.dialogueText.text;

    [Fact]
    public void ScenesZoomGoBackChangePlaceAndOpenAMinigame()
    {
        var engine = Play();
        Assert.Equal(InGameStep.GameFlow, engine.GameProcess);
        Assert.Equal(new[] { "Room" }, engine.traceScene);
        Assert.False(engine.minigameSceneList["CH0_NumberLock"].gameObject.activeSelf);
        Assert.False(Shown("BtnBack"));

        Tap("Desk");
        Assert.Equal("DeskView", engine.currentScene.name);
        Assert.Equal(new[] { "DeskView", "Room" }, engine.traceScene);
        Host.Frame();
        Tap("BtnBack");
        Assert.Equal("Room", engine.currentScene.name);
        Assert.Equal(new[] { "Room" }, engine.traceScene);
        Assert.Equal("Room", Core.instance.ASM.Data.currentScene);

        Tap("Safe");
        Host.Frames(2);
        Assert.True(engine.currentMinigameScene.gameObject.activeSelf && Shown("BackFromMinigame"));
        Assert.False(engine.currentScene.gameObject.activeSelf);
        Assert.True(Core.instance.ASM.IsOnMini);
        Tap("BackFromMinigame");
        Assert.False(engine.currentMinigameScene.gameObject.activeSelf || Shown("BackFromMinigame"));
        Assert.True(engine.currentScene.gameObject.activeSelf && Core.instance.input.pickingEnable);

        Tap("Window");
        Assert.Equal("Hall", engine.currentScene.name);
        Assert.Equal(new[] { "Hall" }, engine.traceScene);
        Host.Frame();
        Assert.False(Shown("BtnBack"));
    }

    [Fact]
    public void CameraInAndOutPulseTheZoomAndLetTheChainGoOn()
    {
        Play();
        var cam = Core.instance.input.GameCam;
        float size = cam.orthographicSize;
        foreach (var action in new[] { "CameraIn", "CameraOut" })
        {
            MEI.IsProgressable = false;
            HRManager.instance.PlayAction(action, "");
            Host.Frames(5);
            Assert.Equal(action == "CameraIn", cam.orthographicSize < size);
            Assert.False(MEI.IsProgressable);
            Assert.True(Host.RunUntil(() => MEI.IsProgressable, 120));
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
        var engine = ToChapter(0);
        Host.RunUntil(() => Program.Find("NarrationButton") != null, 300);
        Tap("NarrationButton");
        Host.Frames(3);
        var pivot = engine.currentScene.camPivot.transform;
        var middle = new Vector2(640, 360);

        Host.Drag(middle, middle + new Vector2(-20, 0));
        Assert.Equal(2f, pivot.position.x, 3);
        Assert.Equal("Room", engine.currentScene.name);

        Tap("Desk");
        var deskPivot = engine.currentScene.camPivot.transform;
        Host.Drag(middle, middle + new Vector2(0, 100));
        Assert.Equal(-1f, deskPivot.position.x, 3);
        engine.GoBack();

        Tap("Window");
        var hall = engine.currentScene.camPivot.transform;
        Host.Drag(middle, middle + new Vector2(128, 0));
        Assert.Equal(360f - 3f, hall.eulerAngles.y, 2);

        var input = Core.instance.input;
        input.InGameInputSet(input.GameCam, input.CenterPivot, CameraMoveType.Fix);
        Host.Drag(middle, middle + new Vector2(-300, 0));
        Assert.Equal(360f - 3f, hall.eulerAngles.y, 2);
        Host.Tap(Host.ScreenPoint(Program.Find("HallDoor"), input.GameCam));
        Assert.True(HRManager.instance.MEI.IsPlayingMultiaction);
    }
}
