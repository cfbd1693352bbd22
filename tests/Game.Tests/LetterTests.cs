/*
 * Plays two chapter 1 minigames by dragging: letters into a row of drawers, and knots moved
 * between holes over three stages. The tray builder gives each drawer a stamp and postage, and
 * gives each letter a pair of its own plus big and small views. The bag builder supplies only the
 * hole and knot prefabs; the minigame places these and they are looked up as KnotHole_n and
 * Knot_n. Helpers drag between the screen points of named objects and wait 20 frames. The tests
 * check where letters and knots end, which drawer or hole holds them, the stage counter and the
 * saved result.
 */
using UnityEngine;
using Xunit;

public class LetterTests : GameTest
{
    static Camera Cam(GameObject root, out GameObject pivot)
    {
        pivot = Scenes.Obj("Pivot", root.transform);
        return Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
    }

    /// <summary>
    /// Compares positions to within 0.01 units and shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    static void DragTo(string from, string to, Camera cam)
    {
        // FindActive looks both objects up at call time, so the drag follows wherever they are
        // now.
        Host.Drag(Host.ScreenPoint(Host.FindActive(from), cam), Host.ScreenPoint(Host.FindActive(to), cam));
        Host.Frames(20);
    }

    // Drawers Cat/Red, Bird/Blue, Fish/Green in a row at y = 2; letter 0 is Bird/Blue, letter 1 Fish/Green.
    static void TrayScene()
    {
        var root = Scenes.Obj("CH1_LetterTray");
        var game = root.AddComponent<LetterTray>();
        var cam = Cam(root, out var pivot);
        var stamps = new[] { LetterTray.Stamp.Cat, LetterTray.Stamp.Bird, LetterTray.Stamp.Fish };
        var postages = new[] { LetterTray.Postage.Red, LetterTray.Postage.Blue, LetterTray.Postage.Green };
        for (int i = 0; i < 3; i++)
        {
            var drawer = Scenes.Add<LetterTrayDrawer>("Drawer_" + i, root.transform);
            // Drawers sit at x = -3, 0 and 3, all at y = 2.
            drawer.transform.localPosition = new Vector3(i * 3 - 3, 2, 0);
            Scenes.Set(drawer, new { stamp = stamps[i], postage = postages[i] });
            // Each drawer is a 1.5-unit trigger, so a 0.5-unit letter dropped near its centre
            // falls inside it.
            Scenes.Set(drawer.gameObject.AddComponent<BoxCollider2D>(), new { isTrigger = true, size = new Vector2(1.5f, 1.5f) });
        }
        var letters = new LetterTrayLetter[2];
        for (int i = 0; i < 2; i++)
        {
            // Letters are not moved, so both start at the root's origin and overlap.
            var letter = letters[i] = Scenes.Add<LetterTrayLetter>("Letter_" + i, root.transform);
            letter.tag = "Letter";
            Scenes.Set(letter.gameObject.AddComponent<BoxCollider2D>(), new { size = new Vector2(0.5f, 0.5f) });
            // A kinematic body lets the letter's collider meet the drawer triggers while it is
            // moved by hand.
            letter.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            var big = Scenes.Obj("LetterBig", letter.transform);
            // Letter i takes drawer i + 1's pair, so letter 0 fits drawer 1, letter 1 fits drawer
            // 2, and drawer 0 fits neither.
            Scenes.Set(letter, new
            {
                stamp = stamps[i + 1], postage = postages[i + 1],
                LetterBig = big, LetterSmall = Scenes.Obj("LetterSmall", letter.transform, false),
                LetterBigLetter = Scenes.Add<SpriteRenderer>("Letter", big.transform),
                LetterBigStamp = Scenes.Add<SpriteRenderer>("Stamp", big.transform),
                LetterBigPostage = Scenes.Add<SpriteRenderer>("Postage", big.transform),
            });
        }
        Scenes.Obj("CH1_ResetBtn", root.transform, true, typeof(BoxCollider2D)).transform.localPosition = new Vector3(7, 4, 0);
        Scenes.Set(game, new
        {
            sceneCam = cam, camPivot = pivot, Letters = letters,
            LetterParent = Scenes.Obj("Table", root.transform).transform,
            movingObject = root.AddComponent<MovingObject>(),
        });
    }

    [Fact]
    public void LettersDroppedInTheirDrawersFinishAndSave()
    {
        ToMain();
        var game = OpenMinigame<LetterTray>(TrayScene);
        // Letter 1 is drawn on top, so it is taken first wherever the two lie.
        DragTo("Letter_1", "Drawer_2", game.sceneCam);
        Assert.False(game.IsDone);
        DragTo("Letter_0", "Drawer_1", game.sceneCam);

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH1_LetterTray"]);
    }

    [Fact]
    public void AFullDrawerOrTheTableSendsALetterBackAndResetEmptiesTheDrawers()
    {
        ToMain();
        var game = OpenMinigame<LetterTray>(TrayScene);
        LetterTrayLetter letter0 = game.Letters[0], letter1 = game.Letters[1];
        var drawer0 = Host.FindActive("Drawer_0").GetComponent<LetterTrayDrawer>();
        // Any empty drawer takes a letter, even a wrong one.
        DragTo("Letter_1", "Drawer_0", game.sceneCam);
        // Parent holds the drawer the letter sits in.
        Assert.Same(drawer0, letter1.Parent);

        Vector3 start = letter0.transform.position;
        // Drawer 0 is taken, so letter 0 is refused and goes back to where it started.
        DragTo("Letter_0", "Drawer_0", game.sceneCam);
        Assert.Null(letter0.Parent);
        Near(start, letter0.transform.position);

        // Lifted out and let go over the table, letter 1 goes back into drawer 0.
        Host.Drag(Host.ScreenPoint(drawer0.gameObject, game.sceneCam), game.sceneCam.WorldToScreenPoint(new Vector3(-6, 0, 0)));
        Host.Frames(20);
        // The release at (-6, 0) is off every drawer, yet letter 1 returns to drawer 0, at the
        // drawer's position and showing its small view.
        Assert.Same(drawer0, letter1.Parent);
        Assert.False(drawer0.IsEmpty);
        Assert.True(letter1.LetterSmall.activeSelf);
        Near(drawer0.transform.position, letter1.transform.position);

        // Reset puts the letter back under the table parent with its big view showing, and empties
        // the drawer.
        Press("CH1_ResetBtn", game.sceneCam);
        Assert.Null(letter1.Parent);
        Assert.Same(game.LetterParent, letter1.transform.parent);
        Assert.True(drawer0.IsEmpty);
        Assert.True(letter1.LetterBig.activeSelf);
        Assert.False(game.IsDone);
    }

    // Takes an object over another and lets it go at a spot away from both.
    static void DragOver(string from, string over, Vector3 to, Camera cam)
    {
        // Each step runs its own frames, so the move over the middle object is registered before
        // the release.
        Host.MouseDown(Host.ScreenPoint(Host.FindActive(from), cam)); Host.Frame();
        Host.MouseMove(Host.ScreenPoint(Host.FindActive(over), cam)); Host.Frames(2);
        Host.MouseMove(cam.WorldToScreenPoint(to)); Host.Frames(2);
        Host.MouseUp(cam.WorldToScreenPoint(to)); Host.Frames(20);
    }

    [Fact]
    public void ALetterLetGoAwayFromADrawerItCrossedAndLettersLetGoInTurnAllGoBack()
    {
        ToMain();
        var game = OpenMinigame<LetterTray>(TrayScene);
        LetterTrayLetter letter0 = game.Letters[0], letter1 = game.Letters[1];
        // Homes are set below the drawers and apart from each other before any drag.
        Vector3 home0 = letter0.transform.position = new Vector3(-3, -2.5f, 0), home1 = letter1.transform.position = new Vector3(3, -2.5f, 0);
        // The release at (0, 4.5) is above drawer 1, whose trigger only reaches y = 2.75.
        DragOver("Letter_0", "Drawer_1", new Vector3(0, 4.5f, 0), game.sceneCam);
        Assert.Null(letter0.Parent);
        Near(home0, letter0.transform.position);

        // Letter 0 is back home while letter 1 still returns when letter 0 is tapped.
        Host.Drag(Host.ScreenPoint(letter0.gameObject, game.sceneCam), game.sceneCam.WorldToScreenPoint(new Vector3(-3, 0, 0)), 1);
        Host.Frames(3);
        Host.Drag(Host.ScreenPoint(letter1.gameObject, game.sceneCam), game.sceneCam.WorldToScreenPoint(new Vector3(3, 0, 0)), 1);
        Host.Frames(6);
        // Letter 0 is tapped while letter 1 is still moving back, and letter 1 must still reach
        // home.
        Host.Tap(Host.ScreenPoint(letter0.gameObject, game.sceneCam));
        Host.Frames(20);
        Near(home0, letter0.transform.position);
        Near(home1, letter1.transform.position);
    }

    // Hole and knot prefabs as LetterBag places them: holes are 3D triggers, knots carry a body,
    // their box standing before the hole's so a ray from the camera meets the knot first.
    static void BagScene()
    {
        var root = Scenes.Obj("CH1_LetterBag");
        var game = root.AddComponent<LetterBag>();
        var cam = Cam(root, out var pivot);
        var hole = Host.Prefab("KnotHole");
        hole.AddComponent<LetterBagKnotHole>();
        // Each hole is a thin 3D trigger, only 0.2 deep.
        Scenes.Set(hole.AddComponent<BoxCollider>(), new { isTrigger = true, size = new Vector3(1, 1, 0.2f) });
        var knot = Host.Prefab("Knot");
        knot.AddComponent<LetterBagKnot>();
        // The knot's box is 1 deep and centred at z -0.5, so it reaches from z -1 to 0 on the
        // camera's side, while the hole's box only reaches z -0.1.
        Scenes.Set(knot.AddComponent<BoxCollider>(), new { size = new Vector3(0.5f, 0.5f, 1), center = new Vector3(0, 0, -0.5f) });
        knot.AddComponent<Rigidbody>().isKinematic = true;
        Scenes.Set(game, new
        {
            sceneCam = cam, camPivot = pivot, prefabKnotHole = hole, prefabKnot = knot,
            CounterText = Scenes.Add<TextMesh>("Counter", root.transform),
            currentStage = Scenes.Obj("Stage", root.transform).transform,
            currentLineRenderer = Scenes.Add<LineRenderer>("Line", root.transform),
            movingObject = root.AddComponent<MovingObject>(),
        });
    }

    /// <summary>
    /// Drags knot n onto hole m, both found by name.
    /// </summary>
    static void MoveKnot(int knot, int hole, Camera cam) => DragTo("Knot_" + knot, "KnotHole_" + hole, cam);

    [Fact]
    public void KnotsSetInOrderRoundThreeStagesFinishAndSave()
    {
        ToMain();
        var game = OpenMinigame<LetterBag>(BagScene);
        Host.Frame();
        // Stage 1 ends falling (3, 2, 1 after knot 0), stage 2 climbing, stage 3 falling.
        int[][] moves =
        {
            new[] { 1, 0 },
            new[] { 0, 0, 1, 1, 3, 3, 4, 4, 2, 2 },
            new[] { 5, 0, 2, 3, 8, 7, 0, 5, 4, 1, 7, 8, 6, 9 },
        };
        for (int stage = 0; stage < 3; stage++)
        {
            // Before each stage's first move, the counter shows the stage number out of three.
            Assert.Equal(stage + 1 + "/3", game.CounterText.text);
            for (int i = 0; i < moves[stage].Length; i += 2)
            {
                Assert.False(game.IsDone);
                // Moves come in knot, hole pairs: one move in stage 1, five in stage 2 and seven
                // in stage 3.
                MoveKnot(moves[stage][i], moves[stage][i + 1], game.sceneCam);
            }
        }

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH1_LetterBag"]);
    }

    [Fact]
    public void AKnotDroppedOnAFullHoleGoesBackToItsOwn()
    {
        ToMain();
        var game = OpenMinigame<LetterBag>(BagScene);
        Host.Frame();
        var hole2 = Host.FindActive("KnotHole_2");
        MoveKnot(1, 1, game.sceneCam);

        var knot1 = Host.FindActive("Knot_1");
        // Hole 1 is full, so knot 1 stays a child of hole 2 and sits at its position.
        Assert.Same(hole2.transform, knot1.transform.parent);
        Near(hole2.transform.position, knot1.transform.position);
        // Both holes keep their childKnot values: hole 2 still holds 1, and hole 1 still holds 0.
        Assert.Equal(1, hole2.GetComponent<LetterBagKnotHole>().childKnot);
        Assert.Equal(0, Host.FindActive("KnotHole_1").GetComponent<LetterBagKnotHole>().childKnot);
        Assert.Equal("1/3", game.CounterText.text);

        // Taken over the empty hole 0 and let go in the middle, knot 1 goes back to hole 2.
        DragOver("Knot_1", "KnotHole_0", Vector3.zero, game.sceneCam);
        Assert.Same(hole2.transform, knot1.transform.parent);
        Near(hole2.transform.position, knot1.transform.position);
        // No knot has moved, so the counter stays at stage 1.
        Assert.Equal("1/3", game.CounterText.text);
    }
}
