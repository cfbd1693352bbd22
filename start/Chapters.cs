// The host's part for the chapters: each Chapter_N scene holds a ChapterEngine with its
// ChapterScenes, whose objects are named as the chapter's tables (Resources/JsonScript/Chapter_N)
// name them, and each minigame scene a root object named as the scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A chapter scene: a camera on a pivot, and the named objects one taps.</summary>
    public static ChapterScene Room(string name, Transform parent, CameraMoveType move, params GameObject[] objects)
    {
        var scene = Add<ChapterScene>(name, parent);
        var pivot = Obj(name + "Pivot", scene.transform);
        var cam = MakeCamera(name + "Camera", pivot.transform, false, new Vector3(0, 0, -10));
        foreach (var o in objects) o.transform.SetParent(scene.transform, false);
        Set(scene, new { sceneCam = cam, camPivot = pivot, camMoveType = move });
        if (move == CameraMoveType.Surround)
            scene.TargetObjects = System.Array.ConvertAll(objects, o => new ChapterScene.TargetList(o));
        else
            scene.TargetObject = objects;
        return scene;
    }

    /// <summary>An object one can tap: a sprite with a box around it.</summary>
    public static GameObject Thing(string name, float x, float y, bool active = true)
    {
        var go = Obj(name, null, active);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<SpriteRenderer>().sprite = Blank(name);
        go.AddComponent<BoxCollider>();
        return go;
    }

    static GameObject Wall(string name, float x, Transform parent)
    {
        var wall = Obj(name, parent);
        wall.transform.position = new Vector3(x, 0, 0);
        wall.AddComponent<BoxCollider>();
        return wall;
    }

    static void Chapter()
    {
        var name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var engine = Add<ChapterEngine>("ChapterEngine");
        var effects = Add<EffectManager>("EffectManager");

        if (name != "Chapter_0")
        {
            // Only chapter 0's content is shipped: the other chapters are one empty room.
            var empty = Room("Room", engine.transform, CameraMoveType.Fix);
            Set(engine, new { chapterScene = new[] { new ChapterEngine.ChapterData { floorKey = "Room", chapter = empty } }, prevEventKey = "" });
            Effects(effects, empty.sceneCam);
            return;
        }

        var drawer = Thing("Drawer", 2, -1).AddComponent<ActionObject>();
        Set(drawer, new { moveOffset = new Vector3(0, -1, 0), moveTime = 0.5f });
        var painting = Thing("Painting", -2, 2);
        painting.AddComponent<ShakeObject>();
        var lamp = Thing("Lamp", 3, 2);
        lamp.AddComponent<FadeObject>().fadeTime = 0.5f;
        var lampOn = Thing("LampOn", 3, 2, false);
        lampOn.AddComponent<FadeObject>().fadeTime = 0.5f;
        var room = Room("Room", engine.transform, CameraMoveType.Width,
            Thing("Desk", -3, -1), Thing("Door", 0, 0), drawer.gameObject, painting, Thing("Safe", -1, -2), lamp, lampOn, Thing("Window", 4, 0));
        // The camera slides between the walls, as far as they stay out of view.
        Set(room, new { LeftTopWall = Wall("LeftTopWall", -12, room.transform), RightDownWall = Wall("RightDownWall", 12, room.transform) });
        var desk = Room("DeskView", engine.transform, CameraMoveType.Height, Thing("Key", -1, 0), Thing("Note", 1, 0), Thing("Letter", 0, 1));
        // Height probes from the top wall toward smaller x and from the bottom wall toward larger x.
        Set(desk, new { LeftTopWall = Wall("LeftTopWall", 12, desk.transform), RightDownWall = Wall("RightDownWall", -12, desk.transform) });

        var credit = Obj("EndingCredit", null, false).AddComponent<EndingCredit>();
        Set(credit, new { RollUpObj = Obj("RollUp", credit.transform), EndTextObj = Obj("EndText", credit.transform), EndPos = 1f });
        var hall = Room("Hall", engine.transform, CameraMoveType.Surround, Thing("HallDoor", 0, 0), credit.gameObject);

        Set(engine, new
        {
            chapterScene = new[]
            {
                new ChapterEngine.ChapterData { floorKey = "Room", chapter = room },
                new ChapterEngine.ChapterData { floorKey = "DeskView", chapter = desk },
                new ChapterEngine.ChapterData { floorKey = "Hall", chapter = hall },
            },
            prevEventKey = "Intro",
            minigameKey = new[] { "CH0_NumberLock" },
        });
        Effects(effects, room.sceneCam);
    }

    static void Effects(EffectManager effects, Camera cam)
    {
        var t = effects.transform;
        var fade = Add<FadeInOut>("FadeInOut", t);
        Set(fade, new { imgBlinder = Picture("Blinder", t), duration = 0.5f });
        var vibe = Add<CameraVibe>("CameraVibe", t);
        vibe.TargetCameraTr = cam.transform;
        var bleed = Add<Bleed>("Bleed", t);
        Set(bleed, new { imgEffect = Picture("BleedImage", t), duration = 0.5f });
        Set(effects, new { fadeinout = fade, cameravibe = vibe, bleed });
    }

    /// <summary>Chapter 0's minigame: two digits to set to 2 and 1.</summary>
    public static void NumberLockScene()
    {
        var root = Obj("CH0_NumberLock");
        var game = root.AddComponent<NumberLock>();
        var pivot = Obj("Pivot", root.transform);
        var cam = MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
        var lines = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            lines[i] = Label("Line_" + i, root.transform);
            foreach (var (button, y) in new[] { ("UpBtn_", 1f), ("DownBtn_", -1f) })
            {
                var b = Obj(button + i, root.transform);
                b.transform.localPosition = new Vector3(i * 2 - 1, y, 0);
                b.AddComponent<BoxCollider2D>();
            }
        }
        Set(game, new { sceneCam = cam, camPivot = pivot, answerNum = (short)12, totalDigit = 2, line = lines, afterAction = true, endEvent = "SafeOpened" });
    }
}
