/*
 * Drives two puzzles through their scene objects: the train desk map, where route points are
 * pinned, and the water mill, where blocks are turned to steer water. Map and Mill each build a
 * scene in code and hand it to OpenMinigame. The facts then tap objects through the game's camera
 * and read state back from the game, from child objects such as Marker or WaterOn, and from the
 * save check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapMillTests : GameTest
{
    // The answer route as [row, column]; each point stands on the map 0.5 apart.
    static readonly int[][] Route = { new[] { 3, 4 }, new[] { 3, 9 }, new[] { 6, 9 }, new[] { 13, 9 }, new[] { 13, 7 }, new[] { 9, 7 }, new[] { 9, 11 }, new[] { 9, 16 } };

    /// <summary>
    /// Each route point becomes a 0.4-unit box named P_row_column at x = (column - 10) * 0.5 and y
    /// = (8 - row) * 0.5, so P_3_4 sits at (-3, 2.5) and P_9_16 at (3, -0.5). The eight Pin
    /// children under Pins match the eight route points.
    /// </summary>
    static TrainDeskMap Map() => OpenMinigame<TrainDeskMap>(() =>
    {
        var game = Mg5.Root<TrainDeskMap>("CH5_TrainDeskMap");
        var t = game.transform;
        var pin = Scenes.Add<DeskMapPin>("Pins", t);
        pin.pins = Enumerable.Range(0, 8).Select(i => Scenes.Obj("Pin" + i, pin.transform)).ToArray();
        var points = Route.Select(p =>
        {
            var go = Mg5.Box("P_" + p[0] + "_" + p[1], t, (p[1] - 10) * 0.5f, (8 - p[0]) * 0.5f, 0.4f, 0.4f);
            go.tag = "TrainDeskMapPoint";
            Scenes.Set(go.AddComponent<DeskMapPoint>(), new { trans = go.transform, obj = Scenes.Obj("Marker", go.transform) });
            return go;
        }).ToArray();
        // Desk lies at (6, -3), right of every point, whose x never passes 3, so a tap on it hits
        // no point.
        Mg5.Box("Desk", t, 6, -3);
        Scenes.Set(game, new { LR = Scenes.Add<LineRenderer>("Line", t), scriptDeskMapPin = pin, pointObjs = points });
    });

    static bool Pinned(string point) => Host.FindAny(point).transform.Find("Marker").gameObject.activeSelf;

    [Fact]
    public void PinningTheAnswerRouteCompletesAndSaves()
    {
        ToMain();
        var game = Map();

        // P_3_4 is never tapped here, yet the checks below still expect all eight pins used and
        // eight line positions, so the start point counts too.
        foreach (var p in Route.Skip(1))
        {
            Assert.False(game.IsDone);
            Mg5.Tap(Host.FindActive("P_" + p[0] + "_" + p[1]), game.sceneCam);
        }

        Assert.True(game.IsDone);
        Assert.True(Mg5.Saved("CH5_TrainDeskMap"));
        Assert.All(game.scriptDeskMapPin.pins, p => Assert.False(p.activeSelf));
        Assert.Equal(8, game.LR.positionCount);
    }

    [Fact]
    public void OnlyStraightUnblockedLinesPinAndAPinnedPointCutsTheRouteBack()
    {
        ToMain();
        var game = Map();
        var cam = game.sceneCam;
        int Left() => game.scriptDeskMapPin.pins.Count(p => p.activeSelf);

        // P_6_9 shares neither row 3 nor column 4 with P_3_4, the only pinned point so far, and
        // this tap is expected to pin nothing.
        Mg5.Tap(Host.FindActive("P_6_9"), cam);
        Assert.False(Pinned("P_6_9"));
        Mg5.Tap(Host.FindActive("Desk"), cam);
        Mg5.Tap(Host.FindActive("P_3_9"), cam);
        Assert.True(Pinned("P_3_9"));
        // P_13_9 is on column 9 with P_3_9, but P_6_9 lies between them, so this line is blocked.
        Mg5.Tap(Host.FindActive("P_13_9"), cam);
        Assert.False(Pinned("P_13_9"));
        Mg5.Tap(Host.FindActive("P_6_9"), cam);
        // Five of the eight pins remain, one each used on P_3_4, P_3_9 and P_6_9.
        Assert.Equal(5, Left());

        // Tapping the already pinned start cuts the route back to it, which frees the two later
        // pins (7 left) and leaves one line position.
        Mg5.Tap(Host.FindActive("P_3_4"), cam);

        Assert.True(Pinned("P_3_4"));
        Assert.False(Pinned("P_3_9") || Pinned("P_6_9"));
        Assert.Equal(7, Left());
        Assert.Equal(1, game.LR.positionCount);
    }

    // Blocks are made from three prefabs, each with water on/off children and its collider on a child.
    static WaterMill Mill() => OpenMinigame<WaterMill>(() =>
    {
        var game = Mg5.Root<WaterMill>("CH4_WaterMill");
        GameObject Block(string name)
        {
            var p = Host.Prefab(name);
            var on = Scenes.Obj("WaterOn", p.transform);
            var off = Scenes.Obj("WaterOff", p.transform, false);
            Mg5.Box("Hit", p.transform, 0, 0, 0.9f, 0.9f);
            Scenes.Set(p.AddComponent<WaterMillBlock>(), new { waterOn = on, waterOff = off });
            return p;
        }
        Scenes.Set(game, new
        {
            transParentBlock = Scenes.Obj("Blocks", game.transform).transform,
            pointBlock = Block("PointBlock"), threeWayBlock = Block("ThreeWayBlock"), fourWayBlock = Block("FourWayBlock"),
            waterMillOn = Scenes.Obj("WaterMillOn", game.transform),
            waterMillOff = Scenes.Obj("WaterMillOff", game.transform, false),
        });
    });

    /// <summary>
    /// Reads the block at child index x * 6 + y under Blocks, so Block(2, 1) is child 13.
    /// </summary>
    static GameObject Block(int x, int y) => Host.FindAny("Blocks").transform.GetChild(x * 6 + y).gameObject;
    static bool Wet(GameObject block) => block.transform.Find("WaterOn").gameObject.activeSelf;

    [Fact]
    public void TurningBlocksUntilTheEndRunsDryStopsTheMillAndSaves()
    {
        ToMain();
        var game = Mill();
        // (x, y, taps): with these turns no water reaches the end block (0, 1).
        int[][] turns = { new[] { 5, 0, 3 }, new[] { 2, 1, 3 }, new[] { 3, 1, 1 }, new[] { 4, 1, 3 }, new[] { 5, 1, 1 }, new[] { 1, 2, 1 },
                          new[] { 1, 3, 3 }, new[] { 4, 3, 2 }, new[] { 2, 4, 3 }, new[] { 5, 4, 3 }, new[] { 7, 4, 1 } };

        // Each entry is tapped t[2] times, and the game must still be unfinished before every tap,
        // so it may complete only on the very last one.
        foreach (var t in turns)
            for (int i = 0; i < t[2]; i++)
            {
                Assert.False(game.IsDone);
                Mg5.Tap(Block(t[0], t[1]), game.sceneCam);
            }

        Assert.True(game.IsDone);
        Assert.True(Mg5.Saved("CH4_WaterMill"));
        Assert.False(Wet(Block(0, 1)));
        Assert.False(Host.FindAny("WaterMillOn").activeSelf);
        Assert.True(Host.FindAny("WaterMillOff").activeSelf);
    }

    [Fact]
    public void OnlyThreeWayBlocksTurnAndWaterAtTheEndKeepsTheMillOn()
    {
        ToMain();
        var game = Mill();
        GameObject four = Block(0, 0), three = Block(1, 1);

        // The block at (0, 0) must keep its identity rotation, while one tap turns (1, 1) to
        // Right, a -90 degree z rotation within 0.1 degree, and sends water to the end block.
        Mg5.Tap(four, game.sceneCam);
        Mg5.Tap(three, game.sceneCam);

        Assert.Equal(Quaternion.identity, four.transform.localRotation);
        Assert.Equal(WaterMill.BlockDir.Right, three.GetComponent<WaterMillBlock>().dirBlock);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, -90), three.transform.localRotation) < 0.1f);
        Assert.True(Wet(Block(0, 1)));
        Assert.False(game.IsDone);
        Assert.True(Host.FindAny("WaterMillOn").activeSelf);
    }
}
