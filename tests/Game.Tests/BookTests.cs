/*
 * Builds small chapter-one puzzle scenes in code, then plays them with presses and drags at screen
 * points. The tests check when each puzzle counts as done and whether it is saved in the minigame
 * data. Each scene hangs its camera 10 units back on a pivot under the scene root. At turns a
 * world point on the z = 0 plane into a screen point through that camera, so the tests aim at
 * objects by world position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BookTests : GameTest
{
    /// <summary>
    /// Places the camera at local (0, 0, -10) under a new Pivot child of the root. It returns the
    /// pivot so the scene can hand it to the puzzle as camPivot.
    /// </summary>
    static Camera Cam(GameObject root, out GameObject pivot)
    {
        pivot = Scenes.Obj("Pivot", root.transform);
        return Scenes.MakeCamera("Camera", pivot.transform, false, new Vector3(0, 0, -10));
    }

    /// <summary>
    /// The z part is dropped. With a 1280 by 720 screen and a camera looking straight along z from
    /// (0, 0, -10), the world origin lands at (640, 360).
    /// </summary>
    static Vector2 At(Camera cam, float x, float y) => cam.WorldToScreenPoint(new Vector3(x, y, 0));

    // Blocks A, B, C (a collider child under each ObjBookBlock), answer C-A-B, and the reset button.
    static void BlockScene()
    {
        var root = Scenes.Obj("CH1_BookBlock");
        var game = root.AddComponent<BookBlock>();
        var cam = Cam(root, out var pivot);
        var blocks = new ObjBookBlock[3];
        for (int i = 0; i < 3; i++)
        {
            blocks[i] = Scenes.Add<ObjBookBlock>("Block_" + (char)('A' + i), root.transform);
            // With i * 2 - 2, the blocks A, B and C stand at x = -2, 0 and 2.
            blocks[i].transform.localPosition = new Vector3(i * 2 - 2, 0, 0);
            Scenes.Obj("Hit", blocks[i].transform, true, typeof(BoxCollider2D));
            // Each block gets the alphabet value numbered i. It also gets an inactive Selected
            // child, which the reset test expects to be hidden again after a reset.
            Scenes.Set(blocks[i], new { alphabet = (BookBlock.Alphabet)i, spriteSelected = Scenes.Obj("Selected", blocks[i].transform, false) });
        }
        Scenes.Obj("CH1_ResetBtn", root.transform, true, typeof(BoxCollider2D)).transform.localPosition = new Vector3(0, -3, 0);
        Scenes.Set(game, new { sceneCam = cam, camPivot = pivot, Blocks = blocks, answers = new[] { 'C', 'A', 'B' } });
    }

    [Fact]
    public void BlocksTappedInAnswerOrderFinishAndSave()
    {
        ToMain();
        var game = OpenMinigame<BookBlock>(BlockScene);
        // The second tap on C is on a block already chosen and must not count.
        foreach (var b in new[] { "Block_C", "Block_C", "Block_A", "Block_B" })
            Press(b, game.sceneCam);

        Assert.True(game.IsDone);
        Assert.True(Core.instance.ASM.Data.minigameData["CH1_BookBlock"]);
    }

    [Fact]
    public void ResetButtonAndAWrongOrderClearTheChoice()
    {
        ToMain();
        var game = OpenMinigame<BookBlock>(BlockScene);
        Press("Block_C", game.sceneCam);
        Press("CH1_ResetBtn", game.sceneCam);
        Assert.Empty(game.SelectedBlocks);
        Assert.False(Host.FindAny("Block_C").transform.Find("Selected").gameObject.activeSelf);

        // A-B-C is not the answer. The choice is still held right after the third press and is
        // cleared only once 30 frames have run.
        foreach (var b in new[] { "Block_A", "Block_B", "Block_C" })
            Press(b, game.sceneCam);
        Assert.False(game.IsDone);
        Host.Frames(30);
        Assert.Empty(game.SelectedBlocks);
        Assert.All(game.Blocks, b => Assert.False(b.spriteSelected.activeSelf));
    }

    // Three books of widths 1, 1.5 and 2 stand from x = 0 leftwards; the answer puts book 1 first.
    static void ShelfScene()
    {
        var root = Scenes.Obj("CH1_BookShelf");
        var game = root.AddComponent<BookShelf>();
        var cam = Cam(root, out var pivot);
        var shelf = Scenes.Obj("Shelf", root.transform);
        var books = new ShelfMiniBook[3];
        for (int i = 0; i < 3; i++)
        {
            // Widths come out as 1, 1.5 and 2. Each collider is shifted left by half its width, so
            // a book covers the span from its position to its position minus its width.
            float w = 1 + i * 0.5f;
            books[i] = Scenes.Add<ShelfMiniBook>("Book_" + i, shelf.transform);
            Scenes.Set(books[i].gameObject.AddComponent<BoxCollider2D>(), new { size = new Vector2(w, 2), offset = new Vector2(-w / 2, 0) });
            Scenes.Set(books[i], new { width = w, centerPoint = Scenes.Obj("Center", books[i].transform).transform });
        }
        Scenes.Set(game, new
        {
            sceneCam = cam, camPivot = pivot, startBooks = books,
            answerBooks = new[] { books[1], books[0], books[2] },
            highlight = Scenes.Obj("Highlight", root.transform, false),
        });
    }

    [Fact]
    public void BookDraggedIntoAnswerOrderFinishesAndSaves()
    {
        ToMain();
        var game = OpenMinigame<BookShelf>(ShelfScene);
        // The press at -0.5 lands on Book_0, which spans 0 to -1. The drop at -2.5 is the left
        // edge of Book_1, which spans -1 to -2.5, and this gives the answer order 1, 0, 2.
        Host.Drag(At(game.sceneCam, -0.5f, 0), At(game.sceneCam, -2.5f, 0));

        Assert.True(game.IsDone);
        Assert.True(game.highlight.activeSelf);
        Assert.True(Core.instance.ASM.Data.minigameData["CH1_BookShelf"]);
    }

    [Fact]
    public void BookDroppedInAWrongOrderStandsInItsSlotOnTheShelf()
    {
        ToMain();
        var game = OpenMinigame<BookShelf>(ShelfScene);
        Host.Drag(At(game.sceneCam, -0.5f, 0), At(game.sceneCam, -6f, 1.5f));

        Assert.False(game.IsDone);
        Assert.Equal(new[] { "Book_1", "Book_2", "Book_0" }, game.Books.Select(b => b.name));
        // The target is 1.5 + 2 = 3.5 to the left. Book_0 now stands after Book_1 (width 1.5) and
        // Book_2 (width 2), and each book's position is its right edge.
        Assert.Equal(new Vector3(-3.5f, 0, 0), game.Books[2].transform.localPosition);
    }

    // Book "Dan" has three spreads in GameText, and one picture on the left page of spread 0.
    static void ReadingScene()
    {
        var root = Scenes.Obj("BookReading");
        var game = root.AddComponent<BookReading>();
        var cam = Cam(root, out var pivot);
        // The picture prefab is given an Image. The checks below count its copies under Page_Left.
        var image = Host.Prefab("ContentImage");
        image.AddComponent<Image>();
        Scenes.Obj("btn_Left", root.transform, true, typeof(BoxCollider2D)).transform.localPosition = new Vector3(-4, 0, 0);
        Scenes.Obj("btn_Right", root.transform, true, typeof(BoxCollider2D)).transform.localPosition = new Vector3(4, 0, 0);
        Scenes.Set(game, new
        {
            sceneCam = cam, camPivot = pivot, NameOfBook = "Dan",
            RightText = Scenes.Label("RightText", root.transform),
            LeftText = Scenes.Label("LeftText", root.transform),
            BookCover_R = Scenes.Add<SpriteRenderer>("Cover_R", root.transform),
            BookCover_L = Scenes.Add<SpriteRenderer>("Cover_L", root.transform),
            Page_Right = Scenes.Obj("Page_Right", root.transform, true, typeof(RectTransform)),
            Page_Left = Scenes.Obj("Page_Left", root.transform, true, typeof(RectTransform)),
            Prefab_Image = image,
        });
    }

    [Fact]
    public void PagingThroughTheBookStopsAtItsLastAndFirstSpread()
    {
        ToMain();
        // Sets English, so the page texts read "Dan left n" and "Dan right n".
        Core.instance.option.SetCurrentLanguage(Language.Eng);
        var game = OpenMinigame<BookReading>(ReadingScene);
        Host.Frame();
        Assert.False(InGameUI.instance.MainButton.activeSelf);
        Assert.Equal(1, game.Page_Left.transform.childCount);

        // There are three presses but only spreads 0 to 2. The last press must leave the book on
        // spread 2, which has no picture.
        for (int i = 0; i < 3; i++) Press("btn_Right", game.sceneCam);
        Assert.Equal("Dan left 2", game.LeftText.text);
        Assert.Equal("Dan right 2", game.RightText.text);
        Assert.Equal(0, game.Page_Left.transform.childCount);

        // The same holds going back: the extra press stays on spread 0, and its picture returns.
        for (int i = 0; i < 3; i++) Press("btn_Left", game.sceneCam);
        Assert.Equal("Dan left 0", game.LeftText.text);
        Assert.Equal("Dan right 0", game.RightText.text);
        Assert.Equal(1, game.Page_Left.transform.childCount);
    }
}
