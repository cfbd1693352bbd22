/*
 * Tests two minigames, a tombstone swap and a trade-pin puzzle. Each test builds its minigame's
 * scene objects in code, opens it, and drives it with simulated drags and taps at the screen
 * points the scene camera gives for world positions. Mg5 holds the shared builders: a root whose
 * camera hangs on a pivot, collider boxes, trigger bodies and input helpers. Every test calls
 * ToMain first, then builds and opens a game, then checks the stones or pins, IsDone and the saved
 * flag stored under the root's name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Builders the minigame tests of this set share.</summary>
static class Mg5
{
    /// <summary>A minigame root with its camera on a pivot, as its scene holds it.</summary>
    public static T Root<T>(string name) where T : MinigameBase
    {
        var root = Scenes.Obj(name);
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        // The game is given its camera through the sceneCam and camPivot fields, and that camera
        // is also the one tests use to turn world points into screen points.
        return Scenes.Set(root.AddComponent<T>(), new { sceneCam = cam, camPivot = pivot });
    }

    /// <summary>An object with a box collider, at a world point.</summary>
    public static GameObject Box(string name, Transform parent, float x, float y, float w = 1f, float h = 1f)
    {
        var go = Scenes.Obj(name, parent);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>Something dragged: a trigger collider and a body, so overlaps send messages.</summary>
    public static GameObject Body(string name, Transform parent, float x, float y, float size)
    {
        var go = Box(name, parent, x, y, size, size);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    /// <summary>
    /// Only x and y are passed, at z 0, so tests can name drop targets in world units.
    /// </summary>
    public static Vector2 At(Camera cam, float x, float y) => cam.WorldToScreenPoint(new Vector3(x, y, 0));

    public static void Drag(GameObject go, Camera cam, float x, float y)
    {
        // The drag starts at the object's own screen point and ends at the world target. Twenty
        // frames then run so that any movement after the drop is finished before asserts read
        // positions.
        Host.Drag(Host.ScreenPoint(go, cam), At(cam, x, y));
        Host.Frames(20);
    }

    public static void Tap(GameObject go, Camera cam) { Host.Tap(Host.ScreenPoint(go, cam)); Host.Frame(); }

    /// <summary>
    /// False both when no entry exists under the name and when the stored value is false.
    /// </summary>
    public static bool Saved(string name) => Core.instance.ASM.Data.minigameData.TryGetValue(name, out var v) && v;
}

public class TombTradeTests : GameTest
{
    // Stones stand on five bases 2 apart; order[i] is the family of the stone on base i.
    static TombStone Tombs(params int[] order)
    {
        // Chapter 3's info texts, which a picked stone shows under its family name.
        var info = string.Join(",", System.Enum.GetNames(typeof(TombStone.Family)).Select(n => $"\"{n}\":{{\"Kor\":\"{n}\",\"Eng\":\"{n}\"}}"));
        Core.instance.GSM.SetScriptData("InfoText.json", "{" + info + "}");
        return OpenMinigame<TombStone>(() =>
        {
            var game = Mg5.Root<TombStone>("CH3_TombStone");
            var mover = game.gameObject.AddComponent<MovingObject>();
            var bases = new ObjTombstoneBase[order.Length];
            for (int i = 0; i < order.Length; i++)
            {
                // x = i * 2 - 4, so five stones stand at -4, -2, 0, 2 and 4 on y 0.
                var stone = Mg5.Body("Tombstone", game.transform, i * 2 - 4, 0, 1f);
                stone.AddComponent<SpriteRenderer>();
                var s = Scenes.Set(stone.AddComponent<ObjTombstone>(), new
                {
                    tombStone = (TombStone.Family)order[i],
                    text = Scenes.Label("Text", stone.transform),
                    textCanvas = Scenes.Add<Canvas>("Canvas", stone.transform),
                    movingObject = mover,
                });
                bases[i] = Scenes.Add<ObjTombstoneBase>("Base_" + i, game.transform);
                bases[i].transform.position = stone.transform.position;
                // Base i wants family i and starts holding stone i, so the puzzle is solved once
                // order reads 0, 1, 2, 3, 4.
                Scenes.Set(bases[i], new { Base = (TombStone.Family)i, transTombstone = bases[i].transform, currentTombStone = s });
            }
            Scenes.Set(game, new { Bases = bases, movingObject = mover });
        });
    }

    static GameObject Stone(TombStone game, int b) => game.Bases[b].currentTombStone.gameObject;

    [Fact]
    public void SwappingStonesOntoTheirBasesCompletesAndSaves()
    {
        ToMain();
        // Order 1, 0, 2, 4, 3 needs two swaps: bases 0 with 1, and bases 3 with 4.
        var game = Tombs(1, 0, 2, 4, 3);

        // The stone on base 0 (family 1) is dropped on the stone at x -2. The two stones trade
        // bases, and each one sits at its new base's x.
        Mg5.Drag(Stone(game, 0), game.sceneCam, -2, 0);
        Assert.Equal(TombStone.Family.Father, game.Bases[0].currentTombStone.tombStone);
        Assert.Equal(TombStone.Family.Mother, game.Bases[1].currentTombStone.tombStone);
        Assert.Equal(-4f, Stone(game, 0).transform.position.x, 2);
        Assert.Equal(-2f, Stone(game, 1).transform.position.x, 2);
        Assert.False(game.IsDone);

        // The stone on base 3 (family 4) goes onto the stone at x 4. That swap puts every family
        // on its own base.
        Mg5.Drag(Stone(game, 3), game.sceneCam, 4, 0);

        Assert.True(game.IsDone);
        Assert.True(Mg5.Saved("CH3_TombStone"));
    }

    [Fact]
    public void AStoneDroppedOnNoStoneGoesBackLevel()
    {
        ToMain();
        var game = Tombs(1, 0, 2, 3, 4);
        var stone = Stone(game, 0);

        // Point (-3, 3) lies above every 1x1 stone at y 0, so no stone overlaps the drop.
        Mg5.Drag(stone, game.sceneCam, -3, 3);

        // The stone returns to its base at (-4, 0) with no rotation left, and base 0 still holds
        // Mother.
        Assert.True(Vector2.Distance(new Vector2(-4, 0), stone.transform.position) < 0.01f);
        Assert.True(Quaternion.Angle(Quaternion.identity, stone.transform.rotation) < 0.1f);
        Assert.Equal(TombStone.Family.Mother, game.Bases[0].currentTombStone.tombStone);
        Assert.False(game.IsDone);
    }

    // Pin buttons stand where new pins appear; each item has a drop area (its child) and an answer.
    static TradePaper Trade() => OpenMinigame<TradePaper>(() =>
    {
        var game = Mg5.Root<TradePaper>("CH2_TradePaper");
        var t = game.transform;
        // A pin prefab has a 0.4 trigger box and a body, so it sends overlap messages when dropped
        // on an area, and its Expenses is the button's value.
        GameObject Pin(int value)
        {
            var p = Host.Prefab("Pin_" + value);
            p.AddComponent<BoxCollider2D>().size = Vector2.one * 0.4f;
            p.GetComponent<BoxCollider2D>().isTrigger = true;
            p.AddComponent<Rigidbody2D>();
            p.AddComponent<TradePin>().Expenses = value;
            return p;
        }
        TradeObject Item(string name, float x, int answer)
        {
            var o = Scenes.Add<TradeObject>(name, t);
            // The area is 3 wide around (x, -1). Food spans x -4.5 to -1.5 and Hotel spans 1.5 to
            // 4.5.
            Mg5.Box("Area", o.transform, x, -1, 3f, 1f);
            var first = Scenes.Obj("FirstPin", o.transform);
            first.transform.position = new Vector3(x - 1, -1, 0);
            return Scenes.Set(o, new { firstPinTrans = first.transform, Pins = new List<TradePin>(), answerExpense = answer });
        }
        Mg5.Box("Pin_Btn_1000", t, 1.85f, 2.25f, 0.5f, 0.5f);
        Mg5.Box("Pin_Btn_100", t, 3.86f, 2.25f, 0.5f, 0.5f);
        Mg5.Box("Btn_Reset", t, -6, 3);
        // Food's answer is 1000 and Hotel's is 100, so each item needs a pin of matching value.
        Scenes.Set(game, new { prefabPin_1000 = Pin(1000), prefabPin_100 = Pin(100), parentPin = t, objs = new[] { Item("Food", -3, 1000), Item("Hotel", 3, 100) } });
    });

    [Fact]
    public void PinsMatchingEveryExpenseCompleteAndSave()
    {
        ToMain();
        var game = Trade();

        Mg5.Drag(Host.FindActive("Pin_Btn_1000"), game.sceneCam, -3, -1);
        // Hotel has no pin yet, so the game is not done.
        Assert.False(game.IsDone);
        Mg5.Drag(Host.FindActive("Pin_Btn_100"), game.sceneCam, 3, -1);

        Assert.True(game.IsDone);
        Assert.True(Mg5.Saved("CH2_TradePaper"));
    }

    [Fact]
    public void PinsDroppedAwayTappedOrResetAreTakenOff()
    {
        ToMain();
        var game = Trade();
        var food = game.tradeObject["Food"];

        Mg5.Drag(Host.FindActive("Pin_Btn_100"), game.sceneCam, -3, -1);
        // Point (0, -3) is outside both areas, so this pin is removed and Food keeps only its
        // first pin.
        Mg5.Drag(Host.FindActive("Pin_Btn_100"), game.sceneCam, 0, -3);
        Assert.Single(food.Pins);
        Assert.Single(Object.FindObjectsOfType<TradePin>());

        // Tapping a placed pin takes it off its item and destroys it.
        Mg5.Tap(food.Pins[0].gameObject, game.sceneCam);
        Assert.Empty(food.Pins);
        Assert.Empty(Object.FindObjectsOfType<TradePin>());

        Mg5.Drag(Host.FindActive("Pin_Btn_1000"), game.sceneCam, -3, -1);
        Mg5.Drag(Host.FindActive("Pin_Btn_100"), game.sceneCam, -3, -1);
        // Pins are kept in the order they were dropped.
        Assert.Equal(new[] { 1000, 100 }, food.Pins.ConvertAll(p => p.Expenses));
        Press("Btn_Reset", game.sceneCam);
        Host.Frame();
        Assert.Empty(food.Pins);
        Assert.Empty(Object.FindObjectsOfType<TradePin>());
        // The reset empties Food, and with no pins on either item the game stays unfinished.
        Assert.False(game.IsDone);
    }
}
