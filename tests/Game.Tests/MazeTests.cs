/*
 * Runs two movement minigames from scenes built in code. Culvert has ten rooms on two floors, each
 * with its own camera pivot and door colliders named by floor, room and side; pressing a door
 * moves between rooms and a UI marker, while a drag pans the pivot instead. CityMap has Dan moved
 * by a joystick, BoxCollider2D objects named Map as walls, and one named Destination as the goal.
 * Its facts call the joystick's pointer handlers directly and run frames until Dan arrives, stops
 * or is held.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MazeTests : GameTest
{
    // ---- Culvert: two floors of five rooms; doors only toward rooms that exist, the way out in room (1,3) ----

    static void CulvertScene()
    {
        var root = Scenes.Obj("CH3_Culvert");
        var game = root.AddComponent<Culvert>();
        var floors = new Culvert.infoCulvertRoom[2];
        for (int f = 0; f < 2; f++)
        {
            floors[f].rooms = new CulvertRoom[5];
            for (int r = 0; r < 5; r++)
            {
                var room = floors[f].rooms[r] = Scenes.Add<CulvertRoom>($"Room_{f}_{r}", root.transform, false);
                var pivot = Scenes.Obj("Pivot", room.transform);
                var cam = Scenes.MakeCamera("Camera", pivot.transform, false, Vector3.zero);
                cam.transform.localPosition = new Vector3(0f, 0.35f, 3.98f);
                Scenes.Set(room, new { sceneCam = cam, camPivot = pivot, floor = f, room = r });
                // Door names join the floor and room digits, so the right door of room 3 on floor
                // 0 is 03_CulvertGate_Right. Every door stands at local z 10, at x -3 or 3 for the
                // sides, y 2 for Center and Center_End, and y -3 for Back.
                void Door(string kind, float x, float y) =>
                    Scenes.Obj($"{f}{r}_CulvertGate_{kind}", room.transform).AddComponent<BoxCollider>().transform.localPosition = new Vector3(x, y, 10);
                // End rooms get no outer side door. Floor 0 leads up through Center and floor 1
                // back down through Back, and only room (1,3) also has Center_End, the way out.
                if (r > 0) Door("Left", -3, 0);
                if (r < 4) Door("Right", 3, 0);
                if (f == 0) Door("Center", 0, 2);
                if (f == 1) Door("Back", 0, -3);
                if (f == 1 && r == 3) Door("Center_End", 0, 2);
            }
        }
        // The game opens with the camera and pivot of floor 0, room 2.
        var start = floors[0].rooms[2];
        Scenes.Set(game, new
        {
            sceneCam = start.sceneCam,
            camPivot = start.camPivot,
            currentPosInUI = (RectTransform)Scenes.Obj("Here", root.transform, true, typeof(RectTransform)).transform,
            infoRooms = floors,
            moveSpeed = 0.01f,
            minDragArea = 10f,
        });
    }

    static Culvert OpenCulvert()
    {
        ToMain();
        LoadSceneManager.instance.SetInGameUI(true); // as a chapter's load does; the fades run on its background
        var game = OpenMinigame<Culvert>(CulvertScene);
        Host.Frame();
        return game;
    }

    /// <summary>Taps a door of the room in view and waits out the fades.</summary>
    static void Door(Culvert game, string name)
    {
        Press(name, game.sceneCam);
        Host.Frames(120);
    }

    static Vector2 Marker => ((RectTransform)Host.FindActive("Here").transform).anchoredPosition;

    [Fact]
    public void CulvertDoorsLeadRoomByRoomToTheWayOut()
    {
        var game = OpenCulvert();
        // The marker moves 33 units a step: going right from room 2 to room 3 raises x from 89 to
        // 122, and going up a floor raises y from 23 to 56.
        Assert.Equal(new Vector2(89, 23), Marker);
        Door(game, "02_CulvertGate_Right");
        Assert.Equal(new Vector2(122, 23), Marker);
        Assert.False(Host.FindAny("Room_0_2").activeSelf);
        Door(game, "03_CulvertGate_Center");
        Assert.Equal(new Vector2(122, 56), Marker);
        Assert.False(game.IsDone);
        // Only Center_End finishes the culvert and writes true under CH3_Culvert in the save's
        // minigame data.
        Door(game, "13_CulvertGate_Center_End");

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH3_Culvert"]);
    }

    [Fact]
    public void CulvertDragPansWithoutOpeningADoorAndBackAndLeftReturn()
    {
        var game = OpenCulvert();
        var door = Host.ScreenPoint(Host.FindActive("02_CulvertGate_Right"), game.sceneCam);
        Host.MouseDown(door); Host.Frame();
        // The press starts on a door, and dragging 400 pixels right pans the pivot to x -1.74.
        // Moving back and releasing on the same door must leave the room and marker unchanged and
        // return the pivot to 0.
        Host.MouseMove(door + new Vector2(400, 0)); Host.Frame();
        Assert.Equal(-1.74f, game.camPivot.transform.localPosition.x);
        Host.MouseMove(door); Host.Frame();
        Host.MouseUp(door); Host.Frames(120);
        Assert.Equal(new Vector2(89, 23), Marker);
        Assert.Equal(0f, game.camPivot.transform.localPosition.x);

        Door(game, "02_CulvertGate_Right");
        Door(game, "03_CulvertGate_Center");
        // Back from (1,3) returns to (0,3) at marker (122, 23). Left from there returns to room 2,
        // which is shown again while room 3 is hidden.
        Door(game, "13_CulvertGate_Back");
        Assert.Equal(new Vector2(122, 23), Marker);
        Door(game, "03_CulvertGate_Left");
        Assert.Equal(new Vector2(89, 23), Marker);
        Assert.True(Host.FindAny("Room_0_2").activeSelf);
        Assert.False(Host.FindAny("Room_0_3").activeSelf);
        Assert.False(game.IsDone);
    }

    // ---- CityMap: Dan at the origin, a wall to his right, the destination up and to the right ----

    static readonly Vector2 stickCentre = new Vector2(200, 200);

    static void CityMapScene()
    {
        var root = Scenes.Obj("CH3_CityMap");
        var game = root.AddComponent<CityMap>();
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        var dan = Scenes.Add<DanController>("Dan", root.transform);
        Scenes.Set(cam.gameObject.AddComponent<CityMapCamera>(), new { TransActor = dan.transform, followSpeed = 0.1f });

        // The joystick's pivot is its bottom-right corner; here a rectangle's position is its screen point.
        var stick = Scenes.Obj("Joystick", Scenes.Obj("JoystickCanvas", root.transform).transform, true, typeof(RectTransform));
        stick.AddComponent<RawImage>().rectTransform.sizeDelta = new Vector2(200, 200);
        // With a 200 by 200 rectangle pivoted on its bottom-right corner, placing it at (300, 100)
        // puts its centre on stickCentre (200, 200).
        stick.transform.position = new Vector3(stickCentre.x + 100, stickCentre.y - 100, 0);
        Scenes.Picture("Knob", stick.transform);
        Scenes.Set(dan, new { rb = dan.gameObject.AddComponent<Rigidbody2D>(), JC = stick.AddComponent<JoystickController>() });

        // Map at (2, 0) is a 0.5 by 2 wall, spanning y -1 to 1, with its left face at x 1.75.
        // Destination is a 1 by 1 area at (4, 3).
        foreach (var (name, at, size) in new[] { ("Map", new Vector3(2, 0), new Vector2(.5f, 2)), ("Destination", new Vector3(4, 3), Vector2.one) })
        {
            var area = Scenes.Obj(name, root.transform).AddComponent<BoxCollider2D>();
            area.size = size;
            area.transform.position = at;
        }
        Scenes.Set(game, new { sceneCam = cam, camPivot = pivot, DC = dan });
    }

    /// <summary>
    /// Places the pointer 100 pixels from the stick centre along direction, half the stick's width,
    /// so Vector2.up gives (200, 300), the top edge.
    /// </summary>
    static PointerEventData Pointer(Vector2 direction) => new PointerEventData(EventSystem.current) { position = stickCentre + direction * 100 };

    [Fact]
    public void TheJoystickWalksDanToTheDestination()
    {
        ToMain();
        var game = OpenMinigame<CityMap>(CityMapScene);
        Host.Frame();
        var stick = game.DC.JC;
        var dan = game.DC.transform;

        ((IPointerDownHandler)stick).OnPointerDown(Pointer(Vector2.zero));
        ((IDragHandler)stick).OnDrag(Pointer(Vector2.up));
        // Dragging up starts the jog sound. Dan must then reach y 3 within 300 frames while
        // staying at x 0, clear of the wall, before the drag turns him right into Destination.
        Assert.True(SoundManager.instance.IsNowOnJog);
        Assert.True(Host.RunUntil(() => dan.position.y >= 3, 300));
        Assert.InRange(dan.position.x, -0.01f, 0.01f);
        ((IDragHandler)stick).OnDrag(Pointer(Vector2.right));
        Assert.True(Host.RunUntil(() => game.IsDone, 300));
        Host.Frame();

        Assert.True(Core.instance.ASM.Data.minigameData["CH3_CityMap"]);
        Assert.False(SoundManager.instance.IsNowOnJog);
        // The camera, set to follow Dan's transform, must end above y 1.
        Assert.True(game.sceneCam.transform.position.y > 1);
    }

    [Fact]
    public void AWallStopsDanAndLettingGoStopsHimAndEveryStepIsHeard()
    {
        ToMain();
        Core.instance.RM.LoadSoundResource("Chapter_3");
        var game = OpenMinigame<CityMap>(CityMapScene);
        Host.Frame();
        var stick = game.DC.JC;
        var dan = game.DC.transform;

        ((IPointerDownHandler)stick).OnPointerDown(Pointer(Vector2.right));
        Host.Frames(180);
        // Held right for 180 frames, Dan must end between x 1 and 1.75, short of the wall's face,
        // with four CH3_WalkingBackStreet one-shots played in all.
        Assert.InRange(dan.position.x, 1f, 1.75f);
        Assert.Equal(4, SoundManager.instance.efx.Sum(s => s.oneShots.Count(c => c.name.StartsWith("CH3_WalkingBackStreet"))));
        ((IPointerUpHandler)stick).OnPointerUp(Pointer(Vector2.right));
        Assert.False(SoundManager.instance.IsNowOnJog);
        // After release he gets 30 frames to settle, then his position must not change over 30
        // more.
        Host.Frames(30);
        var stopped = dan.position;
        Host.Frames(30);
        Assert.True(dan.position == stopped);
        Assert.False(game.IsDone);
    }

    [Fact]
    public void BetweenTwoNearWallsDanStillWalksAlongThem()
    {
        ToMain();
        var game = OpenMinigame<CityMap>(CityMapScene);
        // Two 3 by 0.2 walls span x -1.5 to 1.5, with faces at y 0.2 above Dan and y -0.5 below
        // him. Pushed right, he must still reach x 0.5 to 1.5 with y held within 0.01 of 0.
        foreach (float y in new[] { 0.3f, -0.6f })
        {
            var wall = Scenes.Obj("Map", game.transform).AddComponent<BoxCollider2D>();
            wall.size = new Vector2(3, 0.2f);
            wall.transform.position = new Vector3(0, y);
        }
        Host.Frame();
        ((IPointerDownHandler)game.DC.JC).OnPointerDown(Pointer(Vector2.right));
        Host.Frames(30);
        Assert.InRange(game.DC.transform.position.x, 0.5f, 1.5f);
        Assert.InRange(game.DC.transform.position.y, -0.01f, 0.01f);
    }
}
