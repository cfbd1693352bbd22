using UnityEngine;
using Xunit;

/// <summary>Builders shared by the chapter 5 minigame tests.</summary>
static class Ch5
{
    /// <summary>Sets the minigame's camera on a pivot, tagged main as the drags read Camera.main.</summary>
    public static void Cam(MinigameBase game)
    {
        var pivot = Scenes.Obj("Pivot", game.transform);
        game.sceneCam = Scenes.MakeCamera("Camera", pivot.transform, true, new Vector3(0, 0, -10));
        // A depth of 1 makes this camera render after any camera at depth 0.
        game.sceneCam.depth = 1;
        game.camPivot = pivot;
    }

    public static GameObject Box(string name, GameObject parent, float x, float y)
    {
        var go = Scenes.Obj(name, parent.transform);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    public static Vector2 At(Camera cam, float x, float y) => cam.WorldToScreenPoint(new Vector3(x, y, 0));
    public static void Move(Camera cam, float x0, float y0, float x1, float y1) => Host.Drag(At(cam, x0, y0), At(cam, x1, y1));
    /// <summary>
    /// TryGetValue makes an absent entry read as false instead of failing the lookup.
    /// </summary>
    public static bool Saved(string name) => Core.instance.ASM.Data.minigameData.TryGetValue(name, out var v) && v;
}

public class GunDollFoodTests : GameTest
{
    // ---- GunShoot ----
    static void GunScene()
    {
        var root = Scenes.Obj("CH5_GunShoot");
        var game = root.AddComponent<GunShoot>();
        Ch5.Cam(game);
        // Hit effects start inactive and each gets an Animator.
        OfficeDoorHitEffect Effect(string name)
        {
            var e = Scenes.Add<OfficeDoorHitEffect>(name, root.transform, false);
            e.animator = e.gameObject.AddComponent<Animator>();
            return e;
        }
        Ch5.Box("Collider_Up", root, 0, 2);
        Ch5.Box("Collider_Down", root, 0, -2);
        Ch5.Box("Collider_Trigger", root, 3, 0);
        Scenes.Set(game, new { transGun = Scenes.Obj("Gun", root.transform).transform, effectUp = Effect("EffectUp"), effectDown = Effect("EffectDown") });
    }

    static void Hit(GunShoot game, string name, int times = 1)
    {
        for (int i = 0; i < times; i++) Press(name, game.sceneCam);
    }

    [Fact]
    public void FiveUpTapsAimTheGunAndTheTriggerFiresAndSaves()
    {
        ToMain();
        var game = OpenMinigame<GunShoot>(GunScene);
        var main = InGameUI.instance.MainButton;
        // Turning the object off and on runs its enable path again; from then until the solve, the
        // main button must stay hidden.
        game.gameObject.SetActive(false);
        game.gameObject.SetActive(true);
        Assert.False(main.activeSelf);

        // Five up taps from the start reach the firing aim.
        Hit(game, "Collider_Up", 5);
        Hit(game, "Collider_Trigger");

        Assert.True(game.IsDone);
        Assert.True(Ch5.Saved("CH5_GunShoot"));
        Assert.True(main.activeSelf);
    }

    [Fact]
    public void TriggerOffAimDoesNothingAndDownTapsStopAtTheLimit()
    {
        ToMain();
        var game = OpenMinigame<GunShoot>(GunScene);

        // The trigger fires nothing before any aiming, and nothing after only four up taps.
        Hit(game, "Collider_Trigger");
        Hit(game, "Collider_Up", 4);
        Hit(game, "Collider_Trigger");
        Assert.False(game.IsDone);

        // Twelve down taps after four up run into the lower limit, where the angle holds between
        // 25 and 26 degrees as eulerAngles reads it.
        Hit(game, "Collider_Down", 12);
        Assert.InRange(game.transGun.eulerAngles.z, 25f, 26f);
        Hit(game, "Collider_Up", 30);   // up to the other limit and back: the rounding adds up
        Hit(game, "Collider_Down", 30);
        // Twelve up taps from the lower limit reach the same aim as five from the start, so the
        // limit lies seven taps below the start.
        Hit(game, "Collider_Up", 12);
        Hit(game, "Collider_Trigger");
        Assert.True(game.IsDone);
    }

    // ---- Doll: day i at (X[i], 2) takes Small, Large, Medium; spawner i at (X[i], -3) makes (WeightType)i ----
    static readonly float[] X = { -3, 0, 3 };

    static void DollScene()
    {
        var root = Scenes.Obj("CH5_Doll");
        var game = root.AddComponent<Doll>();
        Ch5.Cam(game);
        var weights = new[] { Doll.WeightType.Small, Doll.WeightType.Large, Doll.WeightType.Medium };
        // Day 1, the Large day, has answer false, so a solve fills only days 0 and 2.
        var answers = new[] { true, false, true };
        var days = new DollDay[3];
        var prefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            days[i] = Ch5.Box("Day", root, X[i], 2).AddComponent<DollDay>();
            Scenes.Set(days[i], new { weight = weights[i], answer = answers[i] });
            // Each spawner sits under the day in its column, named after the weight cast from its
            // index.
            Ch5.Box("Spawner_" + (Doll.WeightType)i, root, X[i], -3);
            // 100 << i gives 100, 200 and 400, matching the prefab fields set below.
            prefabs[i] = Host.Prefab("Doll_" + (100 << i));
            prefabs[i].transform.position = new Vector3(X[i], -3, 0);
            // A trigger with a kinematic body lets a dragged doll report overlaps without being
            // pushed by physics.
            prefabs[i].AddComponent<BoxCollider2D>().isTrigger = true;
            prefabs[i].AddComponent<Rigidbody2D>().isKinematic = true;
            prefabs[i].AddComponent<ObjDoll>().weight = (Doll.WeightType)i;
        }
        Ch5.Box("Btn_Initialize", root, 5, -3);
        Scenes.Set(game, new { Days = days, prefabDoll_100 = prefabs[0], prefabDoll_200 = prefabs[1], prefabDoll_400 = prefabs[2] });
    }

    /// <summary>
    /// Drags from a spawner's spot at y = -3 to the given world point.
    /// </summary>
    static void Put(Camera cam, int spawner, float x, float y) => Ch5.Move(cam, X[spawner], -3, x, y);
    /// <summary>
    /// Counts dolls by their ObjDoll component; the tests read this as the number of dolls placed.
    /// </summary>
    static int Dolls() => Object.FindObjectsOfType<ObjDoll>().Length;

    [Fact]
    public void DollsOfTheRightWeightOnTheAnsweredDaysSolveItAndSave()
    {
        ToMain();
        var game = OpenMinigame<Doll>(DollScene);

        // Spawner 0 makes a Small doll, which matches day 0.
        Put(game.sceneCam, 0, X[0], 2);
        Assert.False(game.IsDone);
        // Spawner 1's doll matches day 2, the last day with answer true.
        Put(game.sceneCam, 1, X[2], 2);

        Assert.True(game.IsDone);
        Assert.True(Ch5.Saved("CH5_Doll"));
    }

    [Fact]
    public void WrongDropsVanishResetEmptiesDaysAndAFilledWrongDayBlocks()
    {
        ToMain();
        var game = OpenMinigame<Doll>(DollScene);
        var cam = game.sceneCam;

        Put(cam, 2, X[0], 2);   // large on the small day
        Put(cam, 1, 0, 0);      // dropped on nothing
        // Neither wrong drop leaves a doll behind.
        Assert.Equal(0, Dolls());
        Put(cam, 0, X[0], 2);
        Put(cam, 0, X[0], 2);   // the day is taken
        Assert.Equal(1, Dolls());
        // Reset removes the one placed doll.
        Press("Btn_Initialize", cam);
        Assert.Equal(0, Dolls());

        Put(cam, 2, X[1], 2);   // the large day's answer is empty
        Put(cam, 0, X[0], 2);
        Put(cam, 1, X[2], 2);
        Assert.Equal(3, Dolls());
        // A doll on the day with answer false blocks the solve, even with both right days filled.
        Assert.False(game.IsDone);
        // Tapping the filled Large day removes its doll, which leaves exactly the two answers and
        // solves the puzzle.
        Host.Tap(Ch5.At(cam, X[1], 2));
        Assert.True(game.IsDone);
        Assert.Equal(2, Dolls());
    }

    // ---- FoodDistribution: a jar of 10 (height 4) and cups of 4, 4, 3, 3 ----
    static void FoodScene()
    {
        var root = Scenes.Obj("CH5_FoodDistribution");
        var game = root.AddComponent<FoodDistribution>();
        Ch5.Cam(game);
        var handler = Scenes.Add<FoodSizeHandler>("SizeHandler", root.transform);
        var jar = Scenes.Add<SpriteRenderer>("Jar", root.transform);
        // The jar's full height of 4 stands for its volume of 10, so each unit is 0.4 of height.
        jar.size = new Vector2(1, 4);
        var cups = new ObjFoodCup[4];
        for (int i = 0; i < 4; i++)
        {
            cups[i] = Ch5.Box("Cup_" + i, root, i * 2 - 3, -2).AddComponent<ObjFoodCup>();
            // Cups 0 and 1 hold four and cups 2 and 3 hold three; each shows full at height 1.
            var volume = i < 2 ? FoodDistribution.CupVolume.Four : FoodDistribution.CupVolume.Three;
            Scenes.Set(cups[i], new { Volume = volume, MaxHeight = 1f, sprite = cups[i].gameObject.AddComponent<SpriteRenderer>(), sizeHandler = handler });
        }
        Ch5.Box("Btn_Initialize", root, 5, 2);
        Scenes.Set(game, new { sprite = jar, MaxHeight = 4f, MaxVolume = 10, Cups = cups, sizeHandler = handler });
    }

    static FoodDistribution OpenFood()
    {
        var game = OpenMinigame<FoodDistribution>(FoodScene);
        Host.Frame();
        return game;
    }

    /// <summary>Taps each named thing once its fill has settled, and waits for the last to settle.</summary>
    static void Pour(FoodDistribution game, params string[] names)
    {
        foreach (var name in names)
        {
            // Each press waits, for at most 120 frames, until the handler's count is zero, so no
            // fill is still running.
            Assert.True(Host.RunUntil(() => game.sizeHandler.count == 0, 120));
            Press(name, game.sceneCam);
        }
        Assert.True(Host.RunUntil(() => game.sizeHandler.count == 0, 120));
    }

    [Fact]
    public void FillingCupsThatTakeTheWholeJarSolvesItAndSaves()
    {
        ToMain();
        var game = OpenFood();

        // Cups of 4 and 3 leave 3 of 10 in the jar, a height of 3 × 0.4 = 1.2.
        Pour(game, "Cup_0", "Cup_2");
        Assert.Equal(1.2f, game.sprite.size.y, 3);
        Assert.False(game.IsDone);
        // The last 3 empties the jar, since 4 + 3 + 3 = 10.
        Pour(game, "Cup_3");

        Assert.True(game.IsDone);
        Assert.True(Ch5.Saved("CH5_FoodDistribution"));
        Assert.Equal(0f, game.sprite.size.y, 3);
    }

    [Fact]
    public void ResetRefillsTheJarAPartCupBlocksAndAFullCupPoursBack()
    {
        ToMain();
        var game = OpenFood();

        // Resetting after pouring 8 brings the jar back to its full height of 4 and empties cup 0.
        Pour(game, "Cup_0", "Cup_1", "Btn_Initialize");
        Assert.Equal(4f, game.sprite.size.y, 3);
        Assert.Equal(0f, game.Cups[0].sprite.size.y, 3);

        Pour(game, "Cup_0", "Cup_1", "Cup_2");   // the last cup gets only 2
        Assert.False(game.IsDone);
        // Cup 2 needs 3 but got only 2, so it is not correct.
        Assert.False(game.Cups[2].IsCorrectVolume);
        Pour(game, "Cup_1", "Cup_2");            // both back: 6 in the jar
        // 6 × 0.4 = 2.4.
        Assert.Equal(2.4f, game.sprite.size.y, 3);
        // Cups 2 and 3 now take 3 each, which with cup 0's 4 uses all 10.
        Pour(game, "Cup_2", "Cup_3");
        Assert.True(game.IsDone);
    }

    [Fact]
    public void ResizesThatOverlapEachEndAtTheirLastTarget()
    {
        ToMain();
        var game = OpenFood();
        var (h, jar, cup0, cup1) = (game.sizeHandler, game.sprite, game.Cups[0].sprite, game.Cups[1].sprite);
        // Starts a resize of a sprite toward height y, then runs the given number of frames before
        // the next step.
        void Resize(SpriteRenderer s, float y, int frames) { h.ActionSpriteResize(s, new Vector2(1, y)); Host.Frames(frames); }
        // With no names, Pour only waits for the opening fills to settle.
        Pour(game);
        Resize(cup0, 1, 6);
        Resize(jar, 2, 7);      // the cup's run ends while the jar's goes on
        // All three runs overlap here, and each sprite must still end at its own target.
        Resize(cup1, 1, 0);
        Assert.True(Host.RunUntil(() => h.count == 0, 120));
        Assert.Equal("2.0 1.0 1.0", $"{jar.size.y:F1} {cup0.size.y:F1} {cup1.size.y:F1}");

        // A resize of a running sprite ends its run, wherever its finished runs lie in the ring.
        for (int i = 0; i < 14; i++) Resize(jar, 2, 0);
        // The fourteen quick resizes move the ring's finished runs along. Each pass then starts a
        // run to y + 1 and, three frames later, replaces it with one to y, which must win: first
        // 3, then 1.
        foreach (var y in new[] { 3f, 1f })
        {
            Resize(jar, y + 1, 3);
            Resize(jar, y, 0);
            Assert.True(Host.RunUntil(() => h.count == 0, 120));
            Assert.Equal(y, jar.size.y, 1);
        }

        // A close in mid-pour stops the runs; opened again, they end and clicks are taken.
        Press("Cup_2", game.sceneCam);
        // Toggling the object mid-pour must end the running resizes at their targets. Cup_2's 3
        // leaves 7 in the jar, and 7 × 0.4 = 2.8.
        game.gameObject.SetActive(false);
        game.gameObject.SetActive(true);
        Assert.Equal(2.8f, jar.size.y, 3);
        // Clicks are taken again: cup 1's 4 leaves 3 in the jar, a height of 1.2.
        Pour(game, "Cup_1");
        Assert.Equal(1.2f, jar.size.y, 1);
    }
}
