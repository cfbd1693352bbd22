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
        Assert.Equal("9", game.line[1].text);
        Press("UpBtn_1", game.sceneCam);
        Press("UpBtn_1", game.sceneCam);
        Assert.False(game.IsDone);
        Press("UpBtn_0", game.sceneCam);
        Host.Frame();

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH0_NumberLock"]);
    }
}
