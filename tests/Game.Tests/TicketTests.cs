/*
 * Exercises the TableTicket minigame, where thirteen tickets dealt from a prefab must be dragged
 * into three boxes, each box taking the one ticket whose heading type and times match its answer.
 * The game and parked fields carry state between the helpers within one test. Move clears away any
 * ticket lying on top of the target, parking it down a column at the left, and Drag waits frames
 * so each drop settles before the next lookup. The tests check a full solve with its save, decoys
 * that sit in a box without solving it, occupied boxes that send tickets back, and the reset
 * button.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Type = TableTicket.TicketHeadingType;

public class TicketTests : GameTest
{
    /// <summary>
    /// Open sets this field, and Box and Drag read it.
    /// </summary>
    TableTicket game;
    /// <summary>
    /// Counts tickets parked so far. Each one lands 0.6 lower at x -6.5: the first at y 2, the
    /// second at 1.4.
    /// </summary>
    int parked;

    /// <summary>Three boxes up top, 13 tickets dealt below: the answers, three near misses of Rothem's, and others.</summary>
    static void Build()
    {
        var root = Scenes.Obj("CH1_TableTicket");
        var game = root.AddComponent<TableTicket>();
        var pivot = Scenes.Obj("Pivot", root.transform);
        var cam = Scenes.MakeCamera("Camera", pivot.transform, true, new Vector3(0, 0, -10));

        var prefab = Host.Prefab("TrainTicket");
        // The prefab's 1 x 0.5 collider is what lets Top find tickets by point.
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1f, .5f);
        prefab.AddComponent<Rigidbody2D>().isKinematic = true;
        Scenes.Set(prefab.AddComponent<TableTicketTrainTicket>(), new
        {
            txtDepartureStation = Scenes.Label("DepartureStation", prefab.transform),
            txtArrivalStation = Scenes.Label("ArrivalStation", prefab.transform),
            txtDepartureTime = Scenes.Label("DepartureTime", prefab.transform),
            txtArrivalTime = Scenes.Label("ArrivalTime", prefab.transform),
            sprite = prefab.AddComponent<SpriteRenderer>(),
            canvas = Scenes.Add<Canvas>("Canvas", prefab.transform),
        });

        var boxes = new TableTicketBox[3];
        for (int i = 0; i < 3; i++)
        {
            boxes[i] = Scenes.Add<TableTicketBox>("Box_" + i, root.transform);
            boxes[i].type = (Type)i;
            // Boxes of types 0, 1 and 2 sit at x -3, 0 and 3, all at y 3.
            boxes[i].transform.position = new Vector3(-3 + 3 * i, 3, 0);
            var area = boxes[i].gameObject.AddComponent<BoxCollider2D>();
            area.size = new Vector2(1.2f, .7f);
            area.isTrigger = true;
        }
        // The reset button sits at (6, 3.5), away from the boxes and the tickets.
        Scenes.Obj("CH1_ResetBtn", root.transform).AddComponent<BoxCollider2D>().transform.position = new Vector3(6, 3.5f, 0);

        TableTicket.TimeInfo Times(int type, string departure, string arrival) => new TableTicket.TimeInfo { type = (Type)type, departureTime = departure, arrivalTime = arrival };
        // One answer per heading type, each with its own departure and arrival times.
        var answers = new[] { Times(0, "09:00", "10:00"), Times(1, "11:00", "12:00"), Times(2, "13:00", "14:00") };
        Scenes.Set(game, new
        {
            sceneCam = cam,
            camPivot = pivot,
            prefabTicket = prefab,
            parent = Scenes.Obj("Tickets", root.transform).transform,
            movingObject = root.AddComponent<MovingObject>(),
            ticketType = new[] { ("로뎀", "에바"), ("에바", "몰리"), ("몰리", "베델") }.Select((s, i) => new TableTicket.HeadingType
            { type = (Type)i, img = new Sprite(), departureStation = s.Item1, arrivalStation = s.Item2 }).ToArray(),
            ticketInfo = answers.Concat(new[] { Times(1, "09:00", "10:00"), Times(0, "09:00", "10:30"), Times(0, "08:00", "10:00") })
                .Concat(Enumerable.Range(6, 7).Select(i => Times(i % 3, $"{i:00}:05", $"{i:00}:35"))).ToArray(),
            answerInfo = answers,
            ticketBox = boxes,
        });
    }

    void Open()
    {
        ToMain();
        game = OpenMinigame<TableTicket>(Build);
        game.afterAction = false;
        Host.Frame();
    }

    /// <summary>The ticket "type departure-arrival", e.g. "0 09:00-10:00".</summary>
    static TableTicketTrainTicket Ticket(string key) => Object.FindObjectsOfType<TableTicketTrainTicket>()
        .Single(t => $"{(int)t.GetHeadingType()} {t.GetDepartureTime()}-{t.GetArrivalTime()}" == key);

    Vector3 Box(int i) => game.ticketBox[i].transform.position;

    /// <summary>Drags a ticket by its middle, first clearing away any ticket lying on top of it there.</summary>
    void Move(TableTicketTrainTicket ticket, Vector3 to)
    {
        // While some other ticket is on top at this ticket's middle, that ticket is dragged to the
        // parking column. The loop ends once the ticket itself is topmost.
        for (TableTicketTrainTicket top; (top = Top(ticket.transform.position)) != ticket;)
            Drag(top, new Vector3(-6.5f, 2 - .6f * parked++, 0));
        Drag(ticket, to);
    }

    /// <summary>
    /// The topmost ticket is the one with the highest spriteOrder among the colliders at the point.
    /// First throws if none are there.
    /// </summary>
    static TableTicketTrainTicket Top(Vector3 p) => Physics2D.OverlapPointAll(p).Select(c => c.GetComponent<TableTicketTrainTicket>())
        .Where(t => t != null).OrderByDescending(t => t.spriteOrder).First();

    void Drag(TableTicketTrainTicket ticket, Vector3 to)
    {
        // Starts the drag at the ticket's screen point and ends at the camera's projection of the
        // target.
        Host.Drag(Host.ScreenPoint(ticket.gameObject, game.sceneCam), game.sceneCam.WorldToScreenPoint(to));
        // Twenty frames let the drop and any snapping finish before the next check.
        Host.Frames(20);
    }

    [Fact]
    public void EachBoxGivenItsTicketSolvesAndSavesIt()
    {
        Open();
        Move(Ticket("0 09:00-10:00"), Box(0));
        Move(Ticket("1 11:00-12:00"), Box(1));
        Assert.False(game.IsDone);
        Move(Ticket("2 13:00-14:00"), Box(2));

        // A correct ticket snaps exactly onto its box's position.
        Assert.True(Ticket("2 13:00-14:00").transform.position == Box(2));
        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH1_TableTicket"]);
    }

    [Fact]
    public void WrongTicketsLeaveItUnsolvedAndATakenBoxSendsTicketsBack()
    {
        Open();
        var box = game.ticketBox;
        var eva = Ticket("1 11:00-12:00");
        Move(eva, Box(1));
        Move(Ticket("2 13:00-14:00"), Box(2));
        // wrong type, arrival, departure: each sits in the box, and lifting it out empties the box
        foreach (var decoy in new[] { "1 09:00-10:00", "0 09:00-10:30", "0 08:00-10:00" })
        {
            Move(Ticket(decoy), Box(0));
            // Each decoy is held as the box's current ticket, yet the game stays unsolved.
            Assert.Same(Ticket(decoy), box[0].currentTicket);
            Assert.False(game.IsDone);
            Move(Ticket(decoy), new Vector3(6, -3, 0));
            // Lifting the decoy out empties the box again.
            Assert.Null(box[0].currentTicket);
        }

        var right = Ticket("0 09:00-10:00");
        var from = right.transform.position;
        Move(right, Box(2));
        // Box 2 already holds a ticket, so the dropped ticket returns to where it came from.
        Assert.True(right.transform.position == from);
        Move(eva, Box(2));
        Assert.Same(eva, box[1].currentTicket);
        // The ticket already in box 1 also comes back there when dropped on the occupied box 2,
        // and stays box 1's ticket.
        Assert.True(eva.transform.position == Box(1));

        Move(right, Box(0));
        Assert.True(game.IsDone);
    }

    [Fact]
    public void TheResetButtonEmptiesTheBoxesAndDealsAgain()
    {
        Open();
        var first = Ticket("0 09:00-10:00");
        Move(first, Box(0));
        Press("CH1_ResetBtn", game.sceneCam);

        Assert.False(game.ticketBox[0].IsOnTicket);
        // Unity's overloaded == is true for a destroyed object, which shows that reset removed the
        // old ticket.
        Assert.True(first == null);
        Assert.Equal(13, Object.FindObjectsOfType<TableTicketTrainTicket>().Length);
        // The freshly dealt answer ticket lies below y 1, away from the boxes at y 3.
        Assert.True(Ticket("0 09:00-10:00").transform.position.y < 1);
    }
}
