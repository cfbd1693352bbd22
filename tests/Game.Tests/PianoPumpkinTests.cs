/*
 * Exercises the piano and pumpkin minigames by building each scene in code, opening it through
 * OpenMinigame, and driving it with taps and drags projected through the minigame's own camera.
 * Each test calls ToMain first so that Core exists before the minigame opens. Wins, resets and
 * fail screens are checked only after Host.Frames has run, because the assertions expect those
 * outcomes to arrive some frames after the input that causes them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Scenes;

public class PianoPumpkinTests : GameTest
{
    // Keys C D E G (white, order 1) and C# (black, order 2, over the C/D edge); the answer is C E G.
    static void PianoScene()
    {
        // The first test reads the save flag from minigameData under this same name.
        var root = Obj("CH3_Piano");
        var game = root.AddComponent<Piano>();
        var pivot = Obj("Pivot", root.transform);
        var keys = new List<ObjPianoKey>();
        // Each tuple gives the key name, its semitone offset, its x position and its sorting
        // order. C# sits at x -2.5, on the edge between C (-3) and D (-2).
        foreach (var (name, semi, x, order) in new[] { ("C", 0, -3f, 1), ("D", 2, -2f, 1), ("E", 4, -1f, 1), ("G", 7, 0f, 1), ("Cs", 1, -2.5f, 2) })
        {
            var key = Add<ObjPianoKey>("Key_" + name, root.transform);
            // Raising the black key by 0.75 puts its 1.5-high collider at y 0 to 1.5, inside the
            // upper half of the 3-high white keys. A tap there lands on three colliders: C#, C and
            // D.
            key.transform.localPosition = new Vector3(x, order == 2 ? 0.75f : 0, 0);
            var sprite = Obj("Sprite", key.transform);
            sprite.AddComponent<SpriteRenderer>().sortingOrder = order;
            // C#'s collider spans x -2.75 to -2.25, overlapping both C (-3.5 to -2.5) and D (-2.5
            // to -1.5). The second test relies on the higher sorting order deciding which key
            // takes the tap.
            sprite.AddComponent<BoxCollider2D>().size = order == 2 ? new Vector2(0.5f, 1.5f) : new Vector2(1, 3);
            // The second test expects G's pitch to be 2^(offset/12). For G's offset of 7 that is
            // about 1.498.
            Set(key, new { semitoneOffset = (float)semi, sound = key.gameObject.AddComponent<AudioSource>(), On = Obj("On", key.transform), Off = Obj("Off", key.transform) });
            keys.Add(key);
        }
        // The answer lists G, C, E, out of key order. The tests press G C E and C E G, and both
        // must win.
        Set(game, new { sceneCam = MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10)), camPivot = pivot, Keys = keys.ToArray(), answer = new List<ObjPianoKey> { keys[3], keys[0], keys[2] } });
    }

    /// <summary>
    /// Looks up a key by the name the scene gave it, so the test reads the live component.
    /// </summary>
    static ObjPianoKey Key(string name) => Host.FindActive("Key_" + name).GetComponent<ObjPianoKey>();

    [Fact]
    public void TheAnswerChordInAnyOrderOpensThePianoAndSavesIt()
    {
        ToMain();
        var game = OpenMinigame<Piano>(PianoScene);
        foreach (var k in new[] { "G", "C", "E" }) Press("Key_" + k, game.sceneCam);
        // Right after the third correct key the game is not yet done, because completion comes
        // only after frames have passed.
        Assert.False(game.IsDone);
        Host.Frames(100);

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH3_Piano"]);
        // OpenMinigame switched input off, and a finished game is expected to switch it back on.
        Assert.True(Core.instance.input.inputEnable);
    }

    [Fact]
    public void AKeyTogglesOffTheTopSpriteWinsAndAWrongChordResets()
    {
        ToMain();
        var game = OpenMinigame<Piano>(PianoScene);
        Press("Key_C", game.sceneCam);
        // A second press on the same key deselects it and shows its Off object again.
        Press("Key_C", game.sceneCam);
        Assert.False(Key("C").IsSelected);
        Assert.True(Key("C").Off.activeSelf);
        // This tap hits all three overlapping colliders, but only C#, the sprite on top, should
        // change.
        Press("Key_Cs", game.sceneCam);
        Assert.True(Key("Cs").IsSelected);
        Assert.False(Key("C").IsSelected || Key("D").IsSelected);
        Press("Key_E", game.sceneCam);
        // C#, E and G make a full chord that is not the answer, and this also lets the test check
        // G's pitch.
        Press("Key_G", game.sceneCam);
        Assert.Equal(Mathf.Pow(2, 7 / 12f), Key("G").sound.pitch, 4);
        // After the wrong chord has had time to resolve, the selection list is empty and every key
        // is back to Off.
        Host.Frames(100);

        Assert.False(game.IsDone);
        Assert.Empty(game.selectedKeys);
        Assert.All(game.Keys, k => Assert.True(!k.IsSelected && k.Off.activeSelf && !k.On.activeSelf));
        foreach (var k in new[] { "C", "E", "G" }) Press("Key_" + k, game.sceneCam);
        Host.Frames(100);
        Assert.True(game.IsDone);
    }

    [Fact]
    public void TheMusicSheetTurnsPagesWithinItsFour()
    {
        ToMain();
        PianoMusicSheet sheet = null;
        // The sheet is built on its own, with no minigame, and each arrow button is wired to a
        // handler named by a string.
        Host.Build(() =>
        {
            sheet = Add<PianoMusicSheet>("MusicSheet");
            sheet.parentPages = Obj("Pages", sheet.transform).transform;
            Button("BtnLeft", sheet.transform, sheet, "OnClickBtnLeft");
            Button("BtnRight", sheet.transform, sheet, "OnClickBtnRight");
        });
        // Pressing left on the first page leaves the pages at x 0, so the sheet does not scroll
        // before page one.
        Tap("BtnLeft");
        Assert.Equal(0f, sheet.parentPages.localPosition.x);
        // Five right presses move the pages only three steps of 5.2 each, to -15.6, because four
        // pages allow only three turns.
        for (int i = 0; i < 5; i++) Tap("BtnRight");
        Assert.Equal(-15.6f, sheet.parentPages.localPosition.x, 4);
        Tap("BtnLeft");
        // One step back from the last page gives -15.6 + 5.2 = -10.4.
        Assert.Equal(-10.4f, sheet.parentPages.localPosition.x, 4);
    }

    static void PumpkinScene()
    {
        var root = Obj("CH2_Pumpkin");
        var game = root.AddComponent<Pumpkin>();
        var pivot = Obj("Pivot", root.transform);
        // The arrow prefab gets a SpriteRenderer assigned to its sprite field, so arrows spawned
        // from it have something to draw.
        var arrow = Host.Prefab("Arrow").AddComponent<PumpkinArrow>();
        arrow.sprite = arrow.gameObject.AddComponent<SpriteRenderer>();
        var start = Obj("CH2_StartBtn", root.transform);
        start.transform.localPosition = new Vector3(0, -3, 0);
        start.AddComponent<BoxCollider2D>();
        var knife = Add<PumpkinKnife>("Knife", root.transform);
        // The knife gets six positions, spaced 0.5 apart along x.
        for (int i = 0; i < 6; i++) knife.position[i] = new Vector3(i * 0.5f, 0, 0);
        var images = new SpriteRenderer[5];
        // All five pumpkin images start fully transparent. The win test expects only the last one
        // to end up opaque.
        for (int i = 0; i < 5; i++) (images[i] = Add<SpriteRenderer>("Pumpkin_" + i, root.transform)).color = new Color(1, 1, 1, 0);
        // Each string is one level's command. A comma separates two arrows in the same level, so
        // "Right,LeftDown" needs two swipes. Every level has a two-second limit.
        var levels = new[] { "Up", "Right,LeftDown", "LeftUp", "RightDown" };
        Set(game, new
        {
            sceneCam = MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10)), camPivot = pivot,
            levelInfo = System.Array.ConvertAll(levels, c => new Pumpkin.LevelInfo { command = c, limitTime = 2f }),
            prefabsPumpkinArrow = arrow.gameObject, parentArrows = Obj("Arrows", root.transform).transform,
            UIBtnStart = start, UISuccess = Obj("Success", root.transform, false), UIFail = Obj("Fail", root.transform, false),
            pumpkinKnife = knife, ImgPumpkin = images,
        });
    }

    /// <summary>
    /// Every swipe and tap in these tests starts from this screen point.
    /// </summary>
    static readonly Vector2 center = new Vector2(640, 360);

    /// <summary>
    /// Scales a unit direction to 150 pixels and drags over 5 steps. For example, (1, -1) drags
    /// from (640, 360) to (790, 210).
    /// </summary>
    static void Swipe(float dx, float dy) => Host.Drag(center, center + new Vector2(dx, dy) * 150, 5);

    [Fact]
    public void SwipingEveryArrowOfTheFourLevelsCarvesThePumpkinAndSavesIt()
    {
        ToMain();
        var game = OpenMinigame<Pumpkin>(PumpkinScene);
        Host.Frame();
        Press("CH2_StartBtn", game.sceneCam);
        Host.Frame();
        // Each inner array lists the swipe directions for one level, matching the commands: (0,1)
        // is Up, (1,0) is Right, (-1,-1) is LeftDown, (-1,1) is LeftUp and (1,-1) is RightDown.
        foreach (var level in new[] { new[] { (0, 1) }, new[] { (1, 0), (-1, -1) }, new[] { (-1, 1) }, new[] { (1, -1) } })
        {
            foreach (var (dx, dy) in level) Swipe(dx, dy);
            // Sixty frames between levels let the next level's arrows appear before the next
            // swipes.
            Host.Frames(60);
        }
        Host.Frames(30);

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH2_Pumpkin"]);
        Assert.Equal(4, game.currentLevel);
        // After the last level, only the final pumpkin image is visible.
        Assert.Equal(1f, game.ImgPumpkin[4].color.a);
        Assert.Equal(0f, game.ImgPumpkin[3].color.a);
    }

    [Fact]
    public void AWrongSwipeOrATimeoutFailsBackToTheStartButATapIsNeutral()
    {
        ToMain();
        var game = OpenMinigame<Pumpkin>(PumpkinScene);
        Host.Frame();
        Press("CH2_StartBtn", game.sceneCam);
        Host.Frame();
        Assert.False(game.UIBtnStart.activeSelf);
        Host.Tap(center);
        // Neither a plain tap nor a 10-pixel drag counts as a swipe, so neither may fail the
        // level.
        Host.Drag(center, center + new Vector2(8, -6), 2);   // a tap with a shaking finger
        Assert.False(game.UIFail.activeSelf);
        // Swiping down while the level asks for Up fails it: the Fail screen shows and the arrows
        // are removed.
        Swipe(0, -1);
        Assert.True(game.UIFail.activeSelf);
        Assert.Null(Host.FindActive("Arrow(Clone)"));
        // After about 95 frames the Fail screen gives way to the start button.
        Host.Frames(95);
        Assert.True(game.UIBtnStart.activeSelf);

        Press("CH2_StartBtn", game.sceneCam);
        Host.Frame();
        Swipe(0, 1);
        Host.Frames(60);
        Assert.Equal(1, game.currentLevel);
        Assert.NotNull(Host.FindActive("Arrow(Clone)"));
        // With no swipe for 125 frames the level's time limit runs out, which fails it just as a
        // wrong swipe does.
        Host.Frames(125);
        Assert.True(game.UIFail.activeSelf);
        Host.Frames(95);
        Assert.True(game.UIBtnStart.activeSelf);
        Assert.Equal(0, game.currentLevel);
        Assert.False(game.IsDone);
        Host.Frames(60);
        // Once the game is back at level 0, the first pumpkin image is opaque again and the second
        // transparent.
        Assert.Equal((1f, 0f), (game.ImgPumpkin[0].color.a, game.ImgPumpkin[1].color.a));
    }
}
