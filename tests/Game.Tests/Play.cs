using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh host and a fresh data folder, and fails if the game's code threw
/// while it ran (Unity would only have logged it).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataRoot = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(dataRoot, "data"));
        Debug.echo = false;
        Host.Reset();
    }

    public virtual void Dispose()
    {
        var errors = Host.exceptions.ToArray();
        Host.Reset();
        if (Directory.Exists(dataRoot)) Directory.Delete(dataRoot, true);
        Assert.Empty(errors);
    }

    /// <summary>Boots as the start does and runs frames until the title (Main) stands.</summary>
    protected static void ToMain()
    {
        Program.Boot();
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Main), 6000), "Main not reached");
    }

    /// <summary>Taps the (N-th) active object of that name, and waits out any scene load it starts.</summary>
    protected static void Tap(string name)
    {
        var go = Program.Find(name);
        Assert.True(go != null, "no active " + name);
        Host.Tap(go, Program.CameraFor(go));
        Host.RunUntil(() => !Program.Loading(), 3000);
    }

    /// <summary>
    /// Builds a minigame as its scene would, and opens it as ChapterEngine does: input goes to its
    /// camera, picking is off, and autosave is on as a chapter started from the Lobby has it.
    /// </summary>
    protected static T OpenMinigame<T>(System.Action build) where T : MinigameBase
    {
        Host.Build(build);
        var game = UnityEngine.Object.FindObjectOfType<T>();
        var input = Core.instance.input;
        Core.instance.ASM.OnAutoSave(true);
        Core.instance.ASM.IsOnMini = true;
        input.InGamePickingSet(false);
        input.InGameInputSet(game.sceneCam, game.camPivot, game.camMoveType, 0f, 0f, false);
        input.inputEnable = false;
        return game;
    }

    /// <summary>Taps the active object of that name where the camera shows it.</summary>
    protected static void Press(string name, Camera cam)
    {
        var go = Host.FindActive(name);
        Assert.True(go != null, "no active " + name);
        Host.Tap(Host.ScreenPoint(go, cam));
    }

    protected static void Escape()
    {
        Host.KeyDown(KeyCode.Escape);
        Host.Frames(2);
        Host.RunUntil(() => !Program.Loading(), 3000);
    }

    protected static void ToLobby()
    {
        ToMain();
        Tap("BtnStart");
        Assert.True(Program.InScene(SceneName.Lobby));
    }

    /// <summary>Starts a chapter as new from the Lobby and runs until its engine plays.</summary>
    protected static ChapterEngine ToChapter(int chapter)
    {
        ToLobby();
        if (chapter > 0) Core.instance.user.CurrentChapterClear = chapter - 1;
        Tap("Button " + chapter);
        Assert.True(Host.RunUntil(() => ChapterEngine.instance != null && ChapterEngine.instance.GameProcess == InGameStep.GameFlow, 600), "chapter not started");
        return ChapterEngine.instance;
    }

    protected static MultiActionEventInfo MEI => HRManager.instance.MEI;
    protected static AutoSaveManager.AutoSaveData Saved => Core.instance.ASM.Data;

    /// <summary>Starts chapter 0 and closes its intro narration, after which input is on again.</summary>
    protected static ChapterEngine PlayChapter0()
    {
        var engine = ToChapter(0);
        Assert.True(Host.RunUntil(() => Program.Find("NarrationButton") != null, 300));
        Tap("NarrationButton");
        Assert.True(Host.RunUntil(() => !MEI.IsPlayingMultiaction, 300));
        return engine;
    }
}
