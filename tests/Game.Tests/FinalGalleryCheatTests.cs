/*
 * Builds minigames and helper objects by hand in the Main scene and drives them: the final
 * memo-sorting game, the gallery zoom, the cheat button and the save cheater. Final() assembles
 * boxes, piles and memos through the Mg5 and Scenes helpers, setting fields by name with
 * Scenes.Set. Memo and BoxOf look pieces up by number and by name. Drops are made with Mg5.Drag to
 * world points, then checked by position and by which box holds which memo.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinalGalleryCheatTests : GameTest
{
    // Three target boxes (y = 2) want memos 0, 1, 2; the memos start in piles (y = -2) that take none back.
    static FinalGame Final() => OpenMinigame<FinalGame>(() =>
    {
        var game = Mg5.Root<FinalGame>("CH7_FinalGame");
        var mover = game.gameObject.AddComponent<MovingObject>();
        FinalGameBox Box(string name, float x, float y, bool able, int target)
        {
            var b = Mg5.Box(name, game.transform, x, y);
            // The box colliders are triggers so that a dragged memo can overlap a box. Piles are
            // built with abletoAdd false and target -1.
            b.GetComponent<BoxCollider2D>().isTrigger = true;
            return Scenes.Set(b.AddComponent<FinalGameBox>(), new { abletoAdd = able, targetNum = target });
        }
        var boxs = Enumerable.Range(0, 3).Select(i => Box("Box" + i, i * 2 - 2, 2, true, i)).ToArray();
        // Pile i holds memo piled[i], so pile 0 starts with memo 2, pile 1 with memo 0 and pile 2
        // with memo 1.
        int[] piled = { 2, 0, 1 };
        for (int i = 0; i < 3; i++)
        {
            var pile = Box("Pile" + i, i * 2 - 2, -2, false, -1);
            var memo = Mg5.Body("Memo", pile.transform, i * 2 - 2, -2, 0.8f);
            memo.AddComponent<SpriteRenderer>();
            // before records the memo's starting pile, and the tests expect rejected drops from a
            // pile to return the memo there.
            Scenes.Set(memo.AddComponent<FinalGameTarget>(), new { movingObject = mover, Number = piled[i], before = pile });
        }
        Scenes.Set(game, new { boxs, movingObject = mover });
    });

    static FinalGameTarget Memo(int n) => Object.FindObjectsOfType<FinalGameTarget>().First(m => m.Number == n);
    static FinalGameBox BoxOf(string name) => Host.FindAny(name).GetComponent<FinalGameBox>();

    [Fact]
    public void MemosSortedIntoTheirBoxesCompleteAndSave()
    {
        ToMain();
        var game = Final();
        var cam = game.sceneCam;

        // Memos 0, 2 and 1 go to the left, middle and right boxes. Memo 2 is then dropped on the
        // right box, which memo 1 holds, and the two swap. That leaves memos 0, 1, 2 in boxes 0,
        // 1, 2, with memo 1 at (0, 2), which completes the game and saves it.
        Mg5.Drag(Memo(0).gameObject, cam, -2, 2);
        Mg5.Drag(Memo(2).gameObject, cam, 0, 2);
        Mg5.Drag(Memo(1).gameObject, cam, 2, 2);
        Assert.False(game.IsDone);
        Mg5.Drag(Memo(2).gameObject, cam, 2, 2);

        Assert.Equal(new[] { 0, 1, 2 }, game.boxs.Select(b => b.currentMemo.Number));
        Assert.True(Vector2.Distance(new Vector2(0, 2), Memo(1).transform.position) < 0.01f);
        Assert.True(game.IsDone);
        Assert.True(Mg5.Saved("CH7_FinalGame"));
    }

    [Fact]
    public void AMemoDroppedOutsideOrOnATakenBoxFromAPileGoesBack()
    {
        ToMain();
        var game = Final();
        var cam = game.sceneCam;

        // A drop at (5, 0) misses every box, so memo 0 returns to pile 1 at (0, -2).
        Mg5.Drag(Memo(0).gameObject, cam, 5, 0);
        Assert.True(Vector2.Distance(new Vector2(0, -2), Memo(0).transform.position) < 0.01f);
        Assert.Same(Memo(0), BoxOf("Pile1").currentMemo);

        // Moving memo 0 into box 0 empties pile 1. Memo 2, coming from pile 0, is dropped on the
        // now-taken box 0; it does not swap and goes back to pile 0.
        Mg5.Drag(Memo(0).gameObject, cam, -2, 2);
        Assert.False(BoxOf("Pile1").havingMemo);
        Mg5.Drag(Memo(2).gameObject, cam, -2, 2);

        Assert.True(Vector2.Distance(new Vector2(-2, -2), Memo(2).transform.position) < 0.01f);
        Assert.Same(Memo(0), BoxOf("Box0").currentMemo);
        Assert.Same(Memo(2), BoxOf("Pile0").currentMemo);
        Assert.False(game.IsDone);

        // Piles take no memo: one dropped on the empty pile, or from a box on a taken pile, goes back.
        Mg5.Drag(Memo(2).gameObject, cam, 0, -2);
        Assert.True(Vector2.Distance(new Vector2(-2, -2), Memo(2).transform.position) < 0.01f);
        // A returned memo is drawn at sorting order 20.
        Assert.Equal(20, Memo(2).spriteRenderer.sortingOrder);
        // Memo 0 dragged from box 0 onto pile 2, which memo 1 holds, goes back to box 0, and pile
        // 2 keeps memo 1.
        Mg5.Drag(Memo(0).gameObject, cam, 2, -2);
        Assert.True(Vector2.Distance(new Vector2(-2, 2), Memo(0).transform.position) < 0.01f);
        Assert.Same(Memo(0), BoxOf("Box0").currentMemo);
        Assert.Same(Memo(1), BoxOf("Pile2").currentMemo);
    }

    [Fact]
    public void APictureZoomsInWithoutTheBackButtonAndZoomsOut()
    {
        ToMain();
        var ui = InGameUI.instance;
        ui.SetActiveMainButton(true);
        ui.SetActiveBtnBackFromMinigame(true);
        GameObject zoom = null;
        Image big = null;
        Gallery gallery = null;
        Host.Build(() =>
        {
            gallery = Scenes.Add<Gallery>("Gallery");
            zoom = Scenes.Obj("Zoom", gallery.transform, false);
            big = Scenes.Picture("BigPicture", zoom.transform);
            gallery.BigPicture = big.gameObject;
            Scenes.Button("Picture", gallery.transform, gallery, "OnClickPicture", "Gallery_1");
            Scenes.Button("ZoomOut", zoom.transform, gallery, "HidePitcureZoomOut");
        });
        // Building the gallery hides MainButton. Tapping a picture shows the zoom with that
        // picture's sprite and hides the back-from-minigame button, and zooming out brings the
        // button back.
        Assert.False(ui.MainButton.activeSelf);

        Host.Tap(Host.FindActive("Picture"));
        Assert.True(zoom.activeSelf);
        Assert.Equal("Gallery_1", big.sprite.name);
        Assert.False(ui.BackFromMinigame.activeSelf);

        Host.Tap(Host.FindActive("ZoomOut"));
        Assert.False(zoom.activeSelf);
        Assert.True(ui.BackFromMinigame.activeSelf);

        // Deactivating the gallery restores MainButton.
        gallery.gameObject.SetActive(false);
        Assert.True(ui.MainButton.activeSelf);
    }

    [Fact]
    public void ThirtyTapsSaveTheChapterClearOnce()
    {
        ToMain();
        Host.Build(() =>
        {
            var cheat = Scenes.Add<CheatButton>("Cheat");
            cheat.NumToGo = 5;
            Scenes.Button("BtnCheat", cheat.transform, cheat, "ClickOn");
        });
        var button = Host.FindActive("BtnCheat");

        // With NumToGo set to 5, 29 taps must not yet store 5 as the chapter clear, and the 30th
        // tap does.
        for (int i = 0; i < 29; i++) Host.Tap(button);
        Assert.NotEqual(5, PlayerPrefs.GetInt("chapterclear", -1));
        Host.Tap(button);
        Assert.Equal(5, PlayerPrefs.GetInt("chapterclear"));

        // After that, the chapterclear pref follows CurrentChapterClear: setting 6 shows up within
        // three frames.
        Core.instance.user.CurrentChapterClear = 6;
        Host.Frames(3);
        Assert.Equal(6, PlayerPrefs.GetInt("chapterclear"));
    }

    [Fact]
    public void SaveCheaterWritesAFreshChapterThreeSave()
    {
        ToMain();
        var asm = Core.instance.ASM;
        // Minigame data is seeded so that emptying it can be seen.
        asm.Data.minigameData["CH0_NumberLock"] = true;

        // On its first frame, SaveCheater replaces the save with chapter 3 and empty minigame
        // data. Reloading keeps chapter 3 and marks the data as existing, so the new save was
        // written to storage.
        Host.Build(() => Scenes.Add<SaveCheater>("SaveCheater"));
        Host.Frame();
        Assert.Equal(3, asm.Data.currentChapter);
        Assert.Empty(asm.Data.minigameData);

        asm.LoadGameData();
        Assert.Equal(3, asm.Data.currentChapter);
        Assert.True(asm.Data.IsExistData);
    }
}
