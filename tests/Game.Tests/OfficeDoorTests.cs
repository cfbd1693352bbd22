/*
 * Plays chapter 4's paper search and its nail minigame end to end. Chapter4 opens the chapter from
 * the lobby with a scene built by Chapter4Scene and feeds action and object lists, so papers count
 * finds and the door opens CH4_OfficeDoor. It then waits until the paper engine reaches GameFlow.
 * The nail facts open the door, start nailing and swing the hammer to a chosen power, checking
 * score, combo, board order and the time handed back to the search. The search facts start the
 * clock, find papers with Find, and check the recorded result and the reload after a loss.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using static StarSignTests;

public class OfficeDoorTests : GameTest
{
    // Chapter 4 as its scene holds it: a PaperGameEngine with one room (a door to the nail game
    // and twelve papers, ten of them drawn as quests) and the OfficeDoor minigame scene.
    static void Chapter4Scene()
    {
        var engine = Add<PaperGameEngine>("ChapterEngine");
        // Papers lie in two rows of six at x = -5 + (i % 6) * 2, with y 1 for the first six and -1
        // for the rest, so Paper_7 is at (-3, -1). The door sits below them at (0, -3).
        var papers = Enumerable.Range(0, 12).Select(i => Thing("Paper_" + i, -5 + i % 6 * 2, i < 6 ? 1 : -1)).ToArray();
        var room = Room("Room", engine.transform, CameraMoveType.Fix, papers.Append(Thing("Door", 0, -3)).ToArray());
        var canvas = Obj("PaperCanvas", engine.transform, false);
        Set(engine, new
        {
            chapterScene = new[] { new ChapterEngine.ChapterData { floorKey = "Room", chapter = room } },
            prevEventKey = "Begin", minigameKey = new[] { "CH4_OfficeDoor" },
            QuestCount = new[] { 10 }, QuestLevel_0 = papers.Select(p => new PaperGameEngine.QuestSet { questObjects = new[] { p } }).ToArray(),
            canvasUI = canvas, textLimitTime = Label("LimitTime", canvas.transform), textPaperCount = Label("PaperCount", canvas.transform),
            EventKey_afterFail = "Lost", EventKey_afterSuccess = "Won",
        });
    }

    /// <summary>
    /// Builds one objectlist entry keyed by name: conditions 2 to 4 are empty, and a single first
    /// action has the given type and target.
    /// </summary>
    static string Pick(string name, string type, string target) =>
        $"\"{name}\":{{\"Condition2\":\"\",\"ConTarget2\":\"\",\"Condition3\":\"\",\"ConTarget3\":\"\",\"Condition4\":\"\",\"ConTarget4\":\"\",\"ActionEventType1\":\"{type}\",\"ActTarget1\":\"{target}\"}}";

    /// <summary>Starts chapter 4 from the Lobby. A found paper counts, then waits for a touch.</summary>
    static PaperGameEngine Chapter4()
    {
        ToMain();
        Core.instance.user.CurrentChapterClear = 3;
        Tap("BtnStart");
        Host.RegisterScene("Chapter_4", Chapter4Scene);
        Host.RegisterScene("CH4_OfficeDoor", OfficeDoorScene);
        // Begin and Lost enable input, and Won does nothing. Every paper runs Find, which counts
        // and then runs Find_02, a no-op after a delay of 2, while the door opens the nail game.
        Feed("multiactionlist.json", Act("Begin", "AbleInput"), Act("Lost", "AbleInput"), Act("Won", "NoneAction"),
            Act("Find", "Count", "Find_02"), Act("Find_02", "NoneAction", delay: 2));
        Feed("objectlist.json", Enumerable.Range(0, 12).Select(i => Pick("Paper_" + i, "MultiAction", "Find")).Append(Pick("Door", "MiniGame", "CH4_OfficeDoor")).ToArray());
        Tap("Button 4");
        Assert.True(Host.RunUntil(() => ChapterEngine.instance is PaperGameEngine { GameProcess: InGameStep.GameFlow }, 600));
        Host.Frame();
        return PaperGameEngine.paperInstance;
    }

    /// <summary>
    /// A screen point expected to hit no paper, used as the touch that each find waits for.
    /// </summary>
    static readonly Vector2 blank = new Vector2(20, 700);

    static void Find(int n)
    {
        // Only papers still active are taken, in index order, so later calls carry on through the
        // ones left.
        foreach (var p in Enumerable.Range(0, 12).Select(i => "Paper_" + i).Where(p => Host.FindActive(p) != null).Take(n))
        {
            Tap(p);
            Host.Tap(blank);
            Host.Frames(2);
        }
    }

    // The nail game: three boards of four nails on a moving board, a hammer turning about
    // "Hammer" whose head lands on the nail under x 1.1 when the hammer stands at 90 degrees.
    static void OfficeDoorScene()
    {
        var root = Obj("CH4_OfficeDoor");
        var game = root.AddComponent<OfficeDoor>();
        var pivot = Obj("Pivot", root.transform);
        var wood = Obj("WoodBoard", root.transform).transform;
        wood.localPosition = new Vector3(0, -2.8f, 0);
        var boards = new OfficeDoorWoodBoard[3];
        for (int b = 0; b < 3; b++)
        {
            boards[b] = Add<OfficeDoorWoodBoard>("Board_" + b, wood);
            // Boards start at x 12.8, 0 and -12.8. Each holds four nails at x 0, -3.2, -6.4 and
            // -9.6, all at y 0.5.
            boards[b].transform.localPosition = new Vector3(12.8f * (1 - b), 0, 0);
            boards[b].WoodBoardNails = new OfficeDoorNail[4];
            for (int i = 0; i < 4; i++)
            {
                var nail = boards[b].WoodBoardNails[i] = Add<OfficeDoorNail>("Nail_" + i, boards[b].transform);
                nail.transform.localPosition = new Vector3(-3.2f * i, 0.5f, 0);
                nail.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 1, 1);
                var t = nail.transform;
                var head = Obj("Nail", t);
                Set(nail, new { nailTrans = head.transform, nail = head, nailBroken_S = Obj("Broken_S", t), nailBroken_M = Obj("Broken_M", t), nailBroken_L = Obj("Broken_L", t), script = game });
            }
        }
        // Each board's BeforeWood is the board two indices on: board 0 gets 2, board 1 gets 0, and
        // board 2 gets 1.
        for (int b = 0; b < 3; b++) boards[b].BeforeWood = boards[(b + 2) % 3];
        var hammer = Obj("Hammer", root.transform);
        hammer.transform.localPosition = new Vector3(3.1f, -2.3f, 0);
        hammer.AddComponent<BoxCollider2D>();
        // The head sits 2 units up the hammer and carries a 0.6 box collider and a Rigidbody with
        // gravity off.
        var hit = Add<OfficeDoorHammer>("Head", hammer.transform);
        hit.transform.localPosition = new Vector3(0, 2, 0);
        hit.script = game;
        hit.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.6f;
        hit.gameObject.AddComponent<Rigidbody>().useGravity = false;
        var hitEffect = Add<OfficeDoorHitEffect>("HitEffect", root.transform, false);
        Set(hitEffect, new { animator = hitEffect.gameObject.AddComponent<Animator>(), tr = hitEffect.transform });
        GameObject Effect(string name) => Host.Prefab(name).AddComponent<OfficeDoorEffect>().gameObject;
        var score = Host.Prefab("Score").AddComponent<OfficeDoorScoreEffect>();
        Set(score, new { tr = score.transform, textScore = score.gameObject.AddComponent<UnityEngine.UI.Text>(), shadow = score.gameObject.AddComponent<UnityEngine.UI.Shadow>(), FadeOutTime = 0.5f });
        var result = Obj("Result", root.transform, false);
        Add<OfficeDoorLocallizer>("Locallizer", root.transform).EarnedTotalTime = Label("EarnedTotalTime", root.transform);
        Set(game, new
        {
            sceneCam = MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10)), camPivot = pivot,
            transHammer = hammer.transform, WoodBoard = wood, WoodBoards = boards,
            btnStart = Button("StartNailing", root.transform, game, "OnClickBtnStart").gameObject, Result = result,
            textResultEarnTime = Label("ResultEarnTime", result.transform), textlimitTime = Label("LimitTime", root.transform), textEarnTime = Label("EarnTime", root.transform),
            parentEffect = Obj("Effects", root.transform).transform, hitEffect,
            MissEffect = Effect("Miss"), BadEffect = Effect("Bad"), GoodEffect = Effect("Good"), PerfectEffect = Effect("Perfect"), ScoreEffect = score.gameObject,
            rotateSpeed = 60f,
        });
    }

    static OfficeDoor OpenOfficeDoor()
    {
        Tap("Door");
        Host.Frames(2);
        // The game is looked up after two frames, once the door tap has loaded its scene.
        var game = Object.FindObjectOfType<OfficeDoor>();
        Tap("StartNailing");
        return game;
    }

    static OfficeDoorNail Nail(OfficeDoor game) => Host.FindActive("Board_" + game.currentBoard).GetComponent<OfficeDoorWoodBoard>().GetCurrentNail();

    /// <summary>Holds the hammer until it has the given power (degrees turned / 3.6), lets go and waits out the blow.</summary>
    static void Swing(OfficeDoor game, int power)
    {
        var at = Host.ScreenPoint(Host.FindActive("Hammer"), game.sceneCam);
        Host.MouseDown(at);
        Host.Frame();
        // Power is read as (90 - rotateValue) / 3.6, and the hold lasts until it passes the target
        // by 0.05. For power 10, that means rotateValue at or below 53.82.
        Assert.True(Host.RunUntil(() => (90 - game.rotateValue) / 3.6f >= power + 0.05f, 4000));
        Host.MouseUp(at);
        Host.Frames(40);
    }

    [Fact]
    public void APerfectBlowEarnsAMinuteWhichTheNailGameHandsToThePaperSearch()
    {
        var paper = Chapter4();
        var game = OpenOfficeDoor();
        Assert.True(game.gameObject.activeInHierarchy);
        Assert.False(paper.currentScene.gameObject.activeSelf);
        // A blow one under the nail's value scores 60000, shown as 01:00.000. After 125 frames the
        // nail game has closed, the paper room and canvas are back, and limitTime is between 58
        // and 60.
        Swing(game, Nail(game).NailValue - 1);
        Assert.Equal(60000, game.Score);

        Assert.True(Host.RunUntil(() => game.IsDone, 2000));
        Assert.Equal("01:00.000", Host.FindActive("ResultEarnTime").GetComponent<UnityEngine.UI.Text>().text);
        Host.Frames(125);
        Assert.False(game.gameObject.activeInHierarchy);
        Assert.True(paper.currentScene.gameObject.activeSelf);
        Assert.True(paper.canvasUI.activeSelf);
        Assert.InRange(paper.limitTime, 58f, 60f);
    }

    [Fact]
    public void EachBlowIsJudgedByItsPowerAgainstTheNailAndAFinishedBoardGoesToTheBack()
    {
        Chapter4();
        var game = OpenOfficeDoor();
        int v = Nail(game).NailValue;
        // At five under the value, the score is twice the power and combo becomes 1. At twelve
        // under, only the power itself is added and combo drops to 0.
        Swing(game, v - 5);
        Assert.Equal((v - 5) * 2, game.Score);
        Assert.Equal(1, game.Combo);

        v = Nail(game).NailValue;
        int score = game.Score;
        Swing(game, v - 12);
        Assert.Equal(score + v - 12, game.Score);
        Assert.Equal(0, game.Combo);

        var nail = Nail(game);
        // One over the value scores nothing and hides the nail's first child, its head object.
        Swing(game, nail.NailValue + 1);
        Assert.Equal(score + v - 12, game.Score);
        Assert.False(nail.transform.GetChild(0).gameObject.activeSelf);

        // An exact blow finishes the board: currentBoard becomes 2, and Board_0, which began at x
        // 12.8, moves to -25.6 with all its nails active again.
        Swing(game, Nail(game).NailValue);
        Assert.Equal(2, game.currentBoard);
        Assert.Equal(-25.6f, Host.FindActive("Board_0").transform.localPosition.x, 3);
        Assert.True(Host.FindActive("Board_0").GetComponent<OfficeDoorWoodBoard>().WoodBoardNails.All(n => n.gameObject.activeSelf));
    }

    [Fact]
    public void TenPapersFoundInTimeRecordASuccessOnceEvenIfTheLastFindOutlastsTheClock()
    {
        var paper = Chapter4();
        Assert.Equal(10, Enumerable.Range(0, 12).Count(i => Host.FindActive("Paper_" + i) != null));
        Assert.False(Core.instance.ASM.IsOnAutoSave);
        // Nine papers are found with the follow-up touch and the tenth is tapped without it. For
        // 150 frames, the engine then keeps the chapter and records nothing.
        paper.PlayGame(2000);
        Find(9);
        Tap(Enumerable.Range(0, 12).Select(i => "Paper_" + i).Last(p => Host.FindActive(p) != null));
        Assert.Equal(10, paper.paperCount);
        Host.Frames(150);
        Assert.Same(paper, ChapterEngine.instance);
        Assert.False(PlayerPrefs.HasKey("RecordResult"));

        // That touch ends the search: it is done, Won is listed, autosave turns on and the canvas
        // hides. RecordResult reads True 150 frames later, with the same engine.
        Host.Tap(blank);
        Host.Frames(3);
        Assert.True(paper.IsPaperGameDone);
        Assert.Contains("Won", HRManager.instance.MEI.currentMutiactionIndex);
        Assert.True(Core.instance.ASM.IsOnAutoSave);
        Assert.False(paper.canvasUI.activeSelf);
        Host.Frames(150);
        Assert.Same(paper, ChapterEngine.instance);
        Assert.Equal("True", PlayerPrefs.GetString("RecordResult"));
    }

    [Fact]
    public void TimeRunningOutRecordsAFailureAndReloadsChapter4FromTheFailEvent()
    {
        var paper = Chapter4();
        paper.PlayGame(1000);
        // Only three papers are found before 60 frames pass. RecordResult must then read False,
        // and within 600 frames a new engine must reach GameFlow, started from Lost with
        // paperCount 0.
        Find(3);
        Host.Frames(60);

        Assert.Equal("False", PlayerPrefs.GetString("RecordResult"));
        Assert.True(Host.RunUntil(() => ChapterEngine.instance is PaperGameEngine { GameProcess: InGameStep.GameFlow } p && p != paper, 600));
        var again = PaperGameEngine.paperInstance;
        Assert.Equal("Lost", again.prevEventKey);
        Assert.Equal(0, again.paperCount);
    }
}
