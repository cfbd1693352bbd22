/*
 * Turns the digits of two number locks to their answers. NumberLock comes from a shared scene
 * builder, while NumberLockAction gets a two-digit scene built here with up buttons and a lock
 * bar. Each fact expects the game done and its key saved as true.
 */
using UnityEngine;
using Xunit;

public class NumberLockTests : GameTest
{
    [Fact]
    public void DigitsSetToTheAnswerOpenTheLockAndSaveIt()
    {
        ToMain();
        var game = OpenMinigame<NumberLock>(Scenes.NumberLockScene);
        game.afterAction = false;

        Press("UpBtn_0", game.sceneCam);
        Press("DownBtn_1", game.sceneCam);
        // One down press leaves digit 1 showing 9. Two up presses on it follow, and only the
        // second press on digit 0 finishes the lock.
        Assert.Equal("9", game.line[1].text);
        Press("UpBtn_1", game.sceneCam);
        Press("UpBtn_1", game.sceneCam);
        Assert.False(game.IsDone);
        Press("UpBtn_0", game.sceneCam);
        Host.Frame();

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH0_NumberLock"]);
    }

    // A two-digit lock, answer 12, whose lock bar stands at local y 2 until it opens.
    static void ActionScene()
    {
        var root = Scenes.Obj("CH2_NumberLockAction");
        var game = root.AddComponent<NumberLockAction>();
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        var lines = new UnityEngine.UI.Text[2];
        for (int i = 0; i < 2; i++)
        {
            lines[i] = Scenes.Label("Line_" + i, root.transform);
            // The up buttons stand at x -1 and 1. The three presses below, two on digit 0 and one
            // on digit 1, are expected to reach the answer 12.
            Scenes.Obj("UpBtn_" + i, root.transform, true, typeof(BoxCollider2D)).transform.localPosition = new Vector3(i * 2 - 1, 1, 0);
        }
        var bar = Scenes.Obj("Lock", root.transform);
        bar.transform.localPosition = new Vector3(1, 2, 0);
        Scenes.Set(game, new { sceneCam = cam, camPivot = pivot, answerNum = (short)12, totalDigit = 2, line = lines, Lock = bar });
    }

    [Fact]
    public void ActionLockOpensSavesAndSlidesItsBarUp()
    {
        ToMain();
        var game = OpenMinigame<NumberLockAction>(ActionScene);
        foreach (var b in new[] { "UpBtn_0", "UpBtn_1", "UpBtn_0" })
            Press(b, game.sceneCam);
        Host.Frame();

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH2_NumberLockAction"]);
        // The bar keeps x 1 and must rise from y 2 to exactly 4.2 within 200 frames.
        Assert.True(Host.RunUntil(() => game.Lock.transform.localPosition == new Vector3(1, 4.2f, 0), 200));
    }
}
