/*
 * Exercises the StarSign minigame, in which two constellations of 19 stars are dragged by their
 * handles until their stars drop into two rows of trigger holes. A test first feeds a one-row
 * multiaction script, so that the game's endEvent has something to play, and then opens the scene.
 * Buttons show or hide each constellation, and the tests check snapping, a single completion with
 * its save, how two stars in one hole are treated, and how a second button press resets the
 * constellation.
 */
using UnityEngine;
using Xunit;
using static Scenes;

public class StarSignTests : GameTest
{
    /// <summary>A MultiActionList row (DelayType 0 plays at once, 3 after DelayValue seconds).</summary>
    public static string Act(string key, string type, string next = "end", int delay = 0, string value = "0") =>
        $"\"{key}\":{{\"Index\":\"{key}\",\"NextIndex\":\"{next}\",\"DelayType\":\"{delay}\",\"DelayValue\":\"{value}\",\"ActionEventType\":\"{type}\",\"ActTarget\":\"\"}}";

    /// <summary>
    /// Joins the rows with commas inside one pair of braces, making a single JSON object, and hands
    /// it to GSM under the given file name.
    /// </summary>
    internal static void Feed(string file, params string[] rows) => Core.instance.GSM.SetScriptData(file, "{" + string.Join(",", rows) + "}");

    // Holes 0-18 in a row at y 2, 19-37 at y -2; two constellations of 19 stars in a row, each
    // with a handle ("Collider") at one end, shown by the buttons TombCeilingBtn_0 and _1.
    static void StarSignScene()
    {
        var root = Obj("CH5_StarSign");
        var game = root.AddComponent<StarSign>();
        var pivot = Obj("Pivot", root.transform);
        // Gives an object a square BoxCollider2D of the given size, either as a trigger or solid.
        BoxCollider2D Box(GameObject go, float size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = Vector2.one * size;
            box.isTrigger = trigger;
            return box;
        }
        var holes = new Transform[38];
        for (int i = 0; i < 38; i++)
        {
            holes[i] = Obj("Trigger_" + i, root.transform).transform;
            // i % 19 spaces each row 0.4 apart from x -3.6 to 3.6. Hole 0 is at (-3.6, 2) and hole
            // 19 at (-3.6, -2).
            holes[i].localPosition = new Vector3(-3.6f + 0.4f * (i % 19), i < 19 ? 2 : -2, 0);
            Box(holes[i].gameObject, 0.2f, true);
        }
        var sets = new StarSign.objSet[2];
        var constellations = new Constellation[2];
        for (int n = 0; n < 2; n++)
        {
            // Constellations start inactive, and a button press shows them.
            var c = constellations[n] = Add<Constellation>("Constellation_" + n, root.transform, false);
            var handle = Obj("Collider", c.transform);
            // The handle sits at -4.5 or 4.5, past either end of the star row, so dragging it does
            // not start on a star.
            handle.transform.localPosition = new Vector3(n == 0 ? -4.5f : 4.5f, 0, 0);
            Box(handle, 0.6f, false);
            c.star = new StarSignStar[19];
            for (int i = 0; i < 19; i++)
            {
                var star = c.star[i] = Add<StarSignStar>("Star_" + i, c.transform);
                // Stars use the same x spacing as the holes. Moving constellation 0 up by 2
                // therefore puts star i over hole i, and moving constellation 1 down by 2 puts
                // star i over hole 19 + i.
                star.transform.localPosition = new Vector3(-3.6f + 0.4f * i, 0, 0);
                star.Script = game;
                star.gameObject.AddComponent<SpriteRenderer>();
                Box(star.gameObject, 0.2f, true);
                // Like the holes, each star is a trigger, and the kinematic body gives the trigger
                // contacts.
                star.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            }
            var button = Obj("TombCeilingBtn_" + n, root.transform);
            button.transform.localPosition = new Vector3(n == 0 ? -7 : 7, 4, 0);
            Box(button, 1, false);
            // Each set links button n to its constellation and to the button's On child.
            sets[n] = new StarSign.objSet { num = n, Constellation = c.gameObject, btnOn = Obj("On", button.transform) };
        }
        // endEvent names the row that Open feeds, so completion has a multiaction to play.
        Set(game, new
        {
            sceneCam = MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10)), camPivot = pivot,
            set = sets, infoHoleTrans = holes, infoConstellation = constellations, afterAction = true, endEvent = "StarsDone",
        });
    }

    /// <summary>
    /// The handle is child 0, because it is the first child made under each constellation.
    /// </summary>
    static Vector2 Handle(int n, Camera cam) => Host.ScreenPoint(Host.FindActive("Constellation_" + n).transform.GetChild(0).gameObject, cam);

    /// <summary>Drags a constellation by its handle, by world units (72 pixels each).</summary>
    static void Move(int n, Camera cam, float dx, float dy) => Host.Drag(Handle(n, cam), Handle(n, cam) + new Vector2(dx, dy) * 72, 10);

    static StarSign Open()
    {
        ToMain();
        // The completion row waits 0.1 seconds (DelayType 3) before playing.
        Feed("multiactionlist.json", Act("StarsDone", "NoneAction", delay: 3, value: "0.1"));
        return OpenMinigame<StarSign>(StarSignScene);
    }

    [Fact]
    public void BothConstellationsInTheirHolesCompleteItOnceAndSaveIt()
    {
        var game = Open();
        Press("TombCeilingBtn_0", game.sceneCam);
        Move(0, game.sceneCam, 0, 2);
        Press("TombCeilingBtn_1", game.sceneCam);
        // Constellation 0 goes up onto holes 0-18 and constellation 1 down onto holes 19-37, which
        // completes the game.
        Move(1, game.sceneCam, 0, -2);
        Host.Frame();

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH5_StarSign"]);
        var mei = HRManager.instance.MEI;
        Assert.True(mei.IsPlayingMultiaction);
        // The multiaction starts with completion, ends within 60 frames, and is still off three
        // frames later, so it played only once.
        Assert.True(Host.RunUntil(() => !mei.IsPlayingMultiaction, 60));
        Host.Frames(3);
        Assert.False(mei.IsPlayingMultiaction);
    }

    [Fact]
    public void ADropSnapsToAHoleTwoStarsInAHoleDoNotCountAndAButtonHidesAndResets()
    {
        var game = Open();
        // Moving the whole scene checks that snapping works in the game's local space.
        game.transform.position = new Vector3(3, 1, 0);   // the scene away from the world origin
        var c0 = game.infoConstellation[0];
        Press("TombCeilingBtn_0", game.sceneCam);
        Move(0, game.sceneCam, 0.05f, 2.05f);
        // A drop 0.05 off in x and y snaps exactly to local (0, 2, 0).
        Assert.Equal(new Vector3(0, 2, 0), c0.transform.localPosition);
        Host.Frame();
        // Star 7 sits alone in hole 7, so its sprite stays on.
        Assert.True(c0.star[7].SR.enabled);

        Press("TombCeilingBtn_1", game.sceneCam);
        // Constellation 1 is moved up onto the same top row, putting two stars in each of holes
        // 0-18.
        Move(1, game.sceneCam, 0, 2);
        Host.Frames(2);
        Assert.False(c0.star[7].SR.enabled);
        // Hole 7 now holds two stars, which turns star 7's sprite off and does not count toward
        // completion.
        Assert.Equal(2, game.infoStarInHoles[7].Count);
        Assert.False(game.IsDone);

        Press("TombCeilingBtn_0", game.sceneCam);
        Assert.False(c0.gameObject.activeSelf);
        // A second press shows the constellation again at local zero, so its earlier drop is
        // undone.
        Press("TombCeilingBtn_0", game.sceneCam);
        Assert.True(c0.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, c0.transform.localPosition);
    }
}
