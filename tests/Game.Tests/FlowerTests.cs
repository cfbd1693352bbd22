/*
 * Drives two chapter 3 minigames with simulated input and checks when each counts as solved and
 * saved. Each scene builder makes a root holding the minigame component, a camera on a pivot and
 * the pieces the game needs, then hands those references to the component through Scenes.Set. The
 * Open helpers return to main, open the minigame with that builder and run one frame before any
 * input. The magic square tests swap pots by dragging between slot positions. The shop tests tap
 * flowers and read which arrow objects are active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowerTests : GameTest
{
    // ---- FlowerMagicSquare: pots of 1..9 (from their names) in a 3x3 grid, the city map item below ----

    static Vector3 Slot(int i) => new Vector3((i % 3 - 1) * 1.5f, (1 - i / 3) * 1.5f, 0);

    /// <summary>The top row holds 7 6 2; moving them to 2 7 6 makes 2 7 6 / 9 5 1 / 4 3 8.</summary>
    static void SquareScene()
    {
        // Pot names hold the value minus one, so the pot of 7 in slot 0 is Pot_Flower_6; Pot()
        // below undoes this to find a pot by value.
        int[] values = { 7, 6, 2, 9, 5, 1, 4, 3, 8 };
        var root = Scenes.Obj("CH3_FlowerMagicSquare");
        var game = root.AddComponent<FlowerMagicSquare>();
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        var slots = new Transform[9];
        var pots = new FlowerMagicSquarePot[9];
        for (int i = 0; i < 9; i++)
        {
            slots[i] = Scenes.Obj("PotPos_" + i, root.transform).transform;
            // Slot(i) lays indices out row by row on a 3x3 grid spaced 1.5 units around the
            // origin: slot 0 is (-1.5, 1.5), slot 4 is (0, 0) and slot 8 is (1.5, -1.5).
            slots[i].position = Slot(i);
            pots[i] = Scenes.Add<FlowerMagicSquarePot>("Pot_Flower_" + (values[i] - 1), root.transform);
            pots[i].transform.position = Slot(i);
            pots[i].gameObject.AddComponent<BoxCollider2D>();
            var render = pots[i].gameObject.AddComponent<SpriteRenderer>();
            // Each pot gets its own sort order, and later slots draw on top of earlier ones.
            render.sortingOrder = 10 + i;
            Scenes.Set(pots[i], new { trans = pots[i].transform, render });
        }
        // The map item sits below the grid with its own collider, so the second test can press and
        // drag on it.
        Scenes.Obj("Item_CityMap", root.transform, true, typeof(BoxCollider2D)).transform.position = new Vector3(0, -3.5f, 0);
        Scenes.Set(game, new
        {
            sceneCam = cam,
            camPivot = pivot,
            DrawerClose = Scenes.Obj("DrawerClose", root.transform, false),
            PotPos = slots,
            flowerPot = pots,
            movingObject = root.AddComponent<MovingObject>(),
        });
    }

    static FlowerMagicSquare OpenSquare()
    {
        ToMain();
        var game = OpenMinigame<FlowerMagicSquare>(SquareScene);
        game.afterAction = false;
        Host.Frame();
        return game;
    }

    static void Drag(FlowerMagicSquare game, Vector3 from, Vector3 to)
    {
        // Positions are given in world space and turned into screen points through the minigame's
        // camera; the 20 frames let the drop finish before the asserts.
        Host.Drag(game.sceneCam.WorldToScreenPoint(from), game.sceneCam.WorldToScreenPoint(to));
        Host.Frames(20);
    }

    static Vector3 Pot(int value) => Host.FindActive("Pot_Flower_" + (value - 1)).transform.position;

    [Fact]
    public void PotsSwappedIntoAMagicSquareSolveAndSaveIt()
    {
        var game = OpenSquare();
        // Swapping slots 0 and 1 turns the top row 7 6 2 into 6 7 2, which is not yet a magic
        // square.
        Drag(game, Slot(0), Slot(1));
        Assert.True(Pot(7) == Slot(1));
        Assert.True(Pot(6) == Slot(0));
        Assert.False(game.IsDone);
        // Dragging the 6, now in slot 0, onto the 2 gives 2 7 6. In 2 7 6 / 9 5 1 / 4 3 8 every
        // row, column and diagonal sums to 15.
        Drag(game, Slot(0), Slot(2));

        Assert.True(Pot(2) == Slot(0));
        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH3_FlowerMagicSquare"]);
    }

    [Fact]
    public void APotDroppedOffTheGridGoesBackAndTheCityMapIsNotDragged()
    {
        var game = OpenSquare();
        // (3.5, 3.5) lies outside every slot, so the pot of 7 is expected back in slot 0.
        Drag(game, Slot(0), new Vector3(3.5f, 3.5f, 0));
        Assert.True(Pot(7) == Slot(0));

        var map = Host.FindActive("Item_CityMap").transform;
        var at = map.position;
        // The map is pressed, then moved over the centre slot one frame at a time. Its position is
        // checked while held and after release, along with the pot of 5 under the release point.
        Host.MouseDown(game.sceneCam.WorldToScreenPoint(at)); Host.Frame();
        Host.MouseMove(game.sceneCam.WorldToScreenPoint(Slot(4))); Host.Frame();
        Assert.True(map.position == at);
        Host.MouseUp(game.sceneCam.WorldToScreenPoint(Slot(4))); Host.Frames(20);
        Assert.True(map.position == at);
        Assert.True(Pot(5) == Slot(4));
        Assert.False(game.IsDone);
    }

    // ---- FlowerShop: six flowers, four of them the answer ----

    static readonly string[] flowers = { "Rose", "Tulip", "Lily", "Daisy", "Iris", "Lotus" };

    static void ShopScene()
    {
        var root = Scenes.Obj("CH3_FlowerShop");
        var game = root.AddComponent<FlowerShop>();
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        var arrows = new GameObject[flowers.Length];
        for (int i = 0; i < flowers.Length; i++)
        {
            // Flowers stand 2 units apart from x = -5 to 5, each with a collider so it can be
            // tapped under the name Flower_<name>.
            Scenes.Obj("Flower_" + flowers[i], root.transform).AddComponent<BoxCollider2D>().transform.position = new Vector3(i * 2 - 5, 0, 0);
            // Each flower also gets an inactive object named only with the flower's name; Shown()
            // reads these as the arrows.
            arrows[i] = Scenes.Obj(flowers[i], root.transform, false);
        }
        var complete = Scenes.Obj("ButtonComplete", root.transform, false);
        complete.AddComponent<BoxCollider2D>().transform.position = new Vector3(0, -3, 0);
        // The answer order differs from the array order, and the first test picks in yet another
        // order, so a solve cannot depend on order.
        Scenes.Set(game, new
        {
            sceneCam = cam,
            camPivot = pivot,
            answer = new List<string> { "Rose", "Lily", "Iris", "Daisy" },
            arrows,
            UIButtonComplete = complete,
            failEvent = "",
        });
    }

    static FlowerShop OpenShop()
    {
        ToMain();
        // The chapter's info texts, which a tapped flower shows.
        Core.instance.GSM.SetScriptData("InfoText.json", "{" + string.Join(",", flowers.Select(f => $"\"info_Flower_{f}\":{{\"Kor\":\"{f}\",\"Eng\":\"{f}\"}}")) + "}");
        var game = OpenMinigame<FlowerShop>(ShopScene);
        game.afterAction = false;
        Host.Frame();
        return game;
    }

    static void Pick(FlowerShop game, params string[] names)
    {
        foreach (var name in names) Press("Flower_" + name, game.sceneCam);
        Host.Frame();
    }

    /// <summary>
    /// Lists the flowers whose arrow is active in the fixed array order, not the pick order, so the
    /// four right picks read Rose Lily Daisy Iris.
    /// </summary>
    static string Shown() => string.Join(" ", flowers.Where(f => Host.FindAny(f).activeSelf));

    [Fact]
    public void TheFourRightFlowersInAnyOrderSolveAndSaveIt()
    {
        var game = OpenShop();
        Pick(game, "Iris", "Rose", "Daisy");
        // After three picks the complete button is still inactive, which FindActive reports as
        // null.
        Assert.Null(Host.FindActive("ButtonComplete"));
        Pick(game, "Lily");
        Assert.Equal("Rose Lily Daisy Iris", Shown());
        Press("ButtonComplete", game.sceneCam);

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH3_FlowerShop"]);
    }

    [Fact]
    public void AFlowerTappedAgainIsDroppedAFifthIsRefusedAndAWrongFourStartOver()
    {
        var game = OpenShop();
        // A second tap on Rose takes it back off.
        Pick(game, "Rose", "Rose");
        Assert.Equal("", Shown());
        // The fifth pick, Iris, is refused while four are already chosen.
        Pick(game, "Rose", "Tulip", "Lily", "Daisy", "Iris");
        Assert.Equal("Rose Tulip Lily Daisy", Shown());

        // Tulip is not in the answer, so completing clears every pick and hides the button again.
        Press("ButtonComplete", game.sceneCam);
        Host.Frame();
        Assert.Equal("", Shown());
        Assert.Null(Host.FindActive("ButtonComplete"));
        Assert.False(game.IsDone);
    }
}
