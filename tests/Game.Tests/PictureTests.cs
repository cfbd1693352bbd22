/*
 * Exercises the Chapter 5 minigames Picture, where the player taps three hidden points, and
 * PicturePuzzle, where the player drags four frames into their named slots. Both scenes are built
 * from Ch5 helpers that place collider boxes at world positions and turn world positions into
 * screen taps and drags through the game's camera. The tests check winning, the save flag, how a
 * round with a miss resets, which drops count as placed, and which localized sprites the frames
 * get.
 */
using UnityEngine;
using Xunit;

public class PictureTests : GameTest
{
    // ---- Picture: three points at (-3, 1), (0, 1), (3, 1); (0, -3) is a miss ----
    static void PictureScene()
    {
        var root = Scenes.Obj("CH5_Picture");
        var game = root.AddComponent<Picture>();
        Ch5.Cam(game);
        var points = new PicturePoint[3];
        // i * 3 - 3 puts the three points at x -3, 0 and 3, all at y 1.
        for (int i = 0; i < 3; i++) points[i] = Ch5.Box("point", root, i * 3 - 3, 1).AddComponent<PicturePoint>();
        Scenes.Set(game, new { correctObjects = points, prefabCorrectMark = Host.Prefab("Mark"), transMark = Scenes.Obj("Marks", root.transform).transform });
    }

    static void Check(Picture game, params int[] spots)
    {
        // A negative spot index taps the empty place at (0, -3) as a miss. Any other index i taps
        // point i.
        foreach (var i in spots) Host.Tap(i < 0 ? Ch5.At(game.sceneCam, 0, -3) : Ch5.At(game.sceneCam, i * 3 - 3, 1));
    }

    [Fact]
    public void CheckingEveryPointSolvesItAndSaves()
    {
        ToMain();
        var game = OpenMinigame<Picture>(PictureScene);

        // Points can be found in any order, and each hit adds one mark under transMark.
        Check(game, 2, 0);
        Assert.Equal(2, game.transMark.childCount);
        Check(game, 1);

        Assert.True(game.IsDone);
        Assert.True(Ch5.Saved("CH5_Picture"));
    }

    [Fact]
    public void ARoundWithAMissClearsTheMarksAndThePoints()
    {
        ToMain();
        var game = OpenMinigame<Picture>(PictureScene);

        // Two hits followed by a miss do not finish the game. After 15 frames the round is cleared
        // and no marks remain.
        Check(game, 0, 1, -1);
        Assert.False(game.IsDone);
        Host.Frames(15);
        Assert.Equal(0, game.transMark.childCount);

        // Once the earlier round is cleared, points 0 and 1 no longer count. Tapping point 2
        // twice, then missing, still fails.
        Check(game, 2, 2, -1);   // 0 and 1 no longer count
        Assert.False(game.IsDone);
        Host.Frames(15);

        Check(game, 0, 1, 2);
        Assert.True(game.IsDone);
    }

    // ---- PicturePuzzle: Frame_i at (X[i], -2) belongs in Slot_i at (X[i], 2) ----
    static readonly float[] X = { -3.75f, -1.25f, 1.25f, 3.75f };

    static void PuzzleScene()
    {
        var root = Scenes.Obj("CH5_PicturePuzzle");
        var game = root.AddComponent<PicturePuzzle>();
        Ch5.Cam(game);
        var slots = new PicturePuzzle.pos[4];
        var frames = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Slot i's orderInLayer is i + 1. The first puzzle test expects frame i to take that
            // sorting order once it is placed.
            slots[i] = new PicturePuzzle.pos { posName = "Slot_" + i, orderInLayer = i + 1, position = new Vector3(X[i], 2, 0) };
            Ch5.Box("Slot_" + i, root, X[i], 2);
            var f = frames[i] = Ch5.Box("Frame_" + i, root, X[i], -2);
            f.tag = "PuzzleFrame";
            // The trigger collider plus the kinematic Rigidbody2D give each frame 2D trigger
            // contacts with the slot boxes.
            f.GetComponent<BoxCollider2D>().isTrigger = true;
            f.AddComponent<SpriteRenderer>();
            f.AddComponent<Rigidbody2D>().isKinematic = true;
            var frame = f.AddComponent<PicturePuzzleFrame>();
            // A frame names the single slot it belongs in by that slot's object name.
            frame.target = "Slot_" + i;
            f.AddComponent<PicturePuzzleCheck>().script = frame;
        }
        Scenes.Set(game, new { posData = slots, Frames = frames, letter = Scenes.Obj("Letter", root.transform, false) });
        // Only the English sprites are supplied. The English test expects frame 0 to show Eng_0,
        // while the Korean test expects no sprite.
        var eng = new[] { new Sprite { name = "Eng_0" }, new Sprite { name = "Eng_1" }, new Sprite { name = "Eng_2" }, new Sprite { name = "Eng_3" } };
        Scenes.Set(root.AddComponent<PicturePuzzleLocallizer>(), new { Pictures = frames, PuzzleSprites_Eng = eng });
    }

    /// <summary>
    /// Drags frame i from its starting spot at y -2 straight up to its own slot at y 2.
    /// </summary>
    static void Place(PicturePuzzle game, int i) => Ch5.Move(game.sceneCam, X[i], -2, X[i], 2);

    [Fact]
    public void FourFramesInTheirSlotsShowTheLetterAndSave()
    {
        ToMain();
        // The language is set before the scene opens, so the localizer sees Korean.
        Core.instance.option.SetCurrentLanguage(Language.Kor);
        var game = OpenMinigame<PicturePuzzle>(PuzzleScene);
        var frames = game.Frames;
        Host.Frame();

        for (int i = 0; i < 4; i++)
        {
            Assert.False(game.letter.activeSelf);
            Place(game, i);
            // Placing a frame gives it its slot's sorting order: 1 for the first frame, 4 for the
            // last.
            Assert.Equal(i + 1, frames[i].GetComponent<SpriteRenderer>().sortingOrder);
        }
        Host.Frame();

        Assert.True(game.IsDone);
        Assert.True(Ch5.Saved("CH5_PicturePuzzle"));
        Assert.True(game.letter.activeSelf);
        // On completion every frame is deactivated and the letter is shown in their place.
        Assert.All(frames, f => Assert.False(f.activeSelf));
        Assert.Null(frames[0].GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void WrongOrPassedSlotsDoNotPlaceAndPlacedFramesStay()
    {
        ToMain();
        Core.instance.option.SetCurrentLanguage(Language.Eng);
        var game = OpenMinigame<PicturePuzzle>(PuzzleScene);
        var cam = game.sceneCam;
        var f0 = game.Frames[0];
        Host.Frame();
        Assert.Equal("Eng_0", f0.GetComponent<SpriteRenderer>().sprite.name);

        // Dropped on another frame's slot, frame 0 stays where it was dropped and keeps its name,
        // so it has not been placed.
        Ch5.Move(cam, X[0], -2, X[1], 2);    // another frame's slot
        Assert.Equal("Frame_0", f0.name);
        Assert.Equal(X[1], f0.transform.position.x, 3);
        Ch5.Move(cam, X[1], 2, X[0], 2);
        // Dragged from there onto its own slot, it is placed and renamed "done".
        Assert.Equal("done", f0.name);

        // Dragging frame 1 over its slot and on to y 4 does not place it. Only where the drag ends
        // counts.
        Ch5.Move(cam, X[1], -2, X[1], 4);    // over its slot and beyond
        Assert.Equal("Frame_1", game.Frames[1].name);
        Ch5.Move(cam, X[0], 2, X[0], -2);    // a placed frame does not move
        // Once placed, frame 0 ignores the drag and stays at y 2.
        Assert.Equal(2f, f0.transform.position.y, 3);

        Ch5.Move(cam, X[1], 4, X[1], 2);
        Place(game, 2);
        // With three of the four frames placed, the letter stays hidden.
        Assert.False(game.letter.activeSelf);
        Place(game, 3);
        Host.Frame();
        Assert.True(game.IsDone);
    }
}
