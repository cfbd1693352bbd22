/*
 * Plays the game through taps and frame steps to check ads, purchases, cloud sign-in and the
 * permission page. It checks what the player sees and what ends up stored in the user, PlayerPrefs
 * and the log. Banner and interstitial results are read from static flags and counters. Purchases
 * take a receipt that a test can place before the tap. Sign-in success is switched by a static
 * flag. Each test that changes a shared static puts it back in a finally block, so later tests see
 * the default again.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsAndStoreTests : GameTest
{
    [Fact]
    public void NoBannerOnceAdsAreRemoved()
    {
        ToMain();
        Core.instance.user.CurrentRemoveAD = true;
        Tap("BtnStart");
        Assert.True(Program.InScene(SceneName.Lobby));
        Assert.False(BannerView.Shown);
    }

    /// <summary>
    /// Opens and closes the pause page the given number of times, running 70 frames after each
    /// close. It returns how many interstitials were shown during the loop by taking the difference
    /// of the static counter. Shows from earlier tests therefore don't count.
    /// </summary>
    static int ClosePauseTimes(int times)
    {
        int before = InterstitialAd.ShowCount;
        for (int i = 0; i < times; i++)
        {
            Tap("BtnPause");
            Tap("BtnClosePause");
            Host.Frames(70);
        }
        return InterstitialAd.ShowCount - before;
    }

    [Fact]
    public void ClosingThePausePageSometimesShowsAnInterstitialUnlessAdsAreRemoved()
    {
        ToChapter(0);
        int shown = ClosePauseTimes(20);
        // The result must be between 1 and 19 of 20. An interstitial appears on some closes but
        // not on every one.
        Assert.InRange(shown, 1, 19);
        Assert.False(InGameUI.instance.Pause.gameObject.activeSelf);

        Core.instance.user.CurrentRemoveAD = true;
        Assert.Equal(0, ClosePauseTimes(20));
    }

    [Fact]
    public void ARewardedVideoOpensTheHintThatAskedForIt()
    {
        ToChapter(0);
        Tap("BtnHint");
        var page = InGameUI.instance.HintList;
        // At the start of chapter 0, only the first two of the three hint buttons are active.
        Assert.Equal(new[] { true, true, false }, page.hintBtns.ConvertAll(b => b.gameObject.activeSelf));
        Host.Tap(page.hintBtns[0].gameObject);
        // The hint does not open at the tap itself. It waits for the rewarded video, and the next
        // line runs up to 600 frames for it.
        Assert.False(page.hintContent.gameObject.activeSelf);

        Assert.True(Host.RunUntil(() => page.hintContent.gameObject.activeSelf, 600));
        Assert.False(page.HintList.activeSelf);
        Assert.Equal("Look on the desk.", page.hintContent.txtContent.text);
        Assert.Equal("The key", page.hintContent.txtTitle.text);

        Tap("BtnBack");
        Assert.False(page.hintContent.gameObject.activeSelf);
        Assert.True(page.HintList.activeSelf);
    }

    [Fact]
    public void UnpaidOrUnvalidatedPurchasesAndARestoreLeaveTheFlagsOff()
    {
        ToMain();
        Tap("BtnSetting");
        Tap("BtnRemoveAD");
        // The receipt has a made-up payload. It must be used up by the next purchase, shown by the
        // null check after, and must not set any flag.
        StandInStore.receiptOfNextPurchase = "{\"Store\":\"GooglePlay\",\"Payload\":\"forged\"}";
        Tap("BtnRemoveAD");
        Assert.Null(StandInStore.receiptOfNextPurchase);
        StandInStore.receiptOfNextPurchase = "{\"Store\":\"GooglePlay\",\"Payload\":\"forged\"}";
        Tap("BtnDonate");
        Assert.False(Core.instance.user.CurrentRemoveAD);
        Assert.False(Core.instance.user.DonatedBuy);
        // Neither flag is stored in PlayerPrefs either.
        Assert.False(Core.instance.SDM.GetRemoveADFromPlayerPrefs() || Core.instance.SDM.GetDonatedBuyDataFromPlayerPrefs());
        Assert.True(Program.Find("Purchaser").transform.GetChild(0).gameObject.activeSelf);

        // The restore is tried as on iPhone. The platform goes back to Android even if the tap
        // throws.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try { Tap("BtnRestore"); }
        finally { Application.platform = RuntimePlatform.Android; }
        Assert.Contains(Debug.lines, l => l.StartsWith("RestorePurchases continuing: True"));
        Assert.False(Core.instance.user.CurrentRemoveAD);
    }

    [Fact]
    public void AtSignInTheCloudProgressComesBackAndARefusedSignInKeepsItLocal()
    {
        ToMain();
        Core.instance.user.CurrentChapterClear = 3;
        // Progress 3 is set in the user and then the local prefs are erased. After reaching the
        // lobby, progress must have come back from the cloud. Templets 0 to 4 stay in colour and 5
        // to 9 are gray.
        PlayerPrefs.DeleteAll();
        ToLobby();
        Assert.Equal(User.localUser.Login, Core.instance.user.UserState);
        for (int n = 0; n < 10; n++)
            Assert.Equal(n > 4, Color.gray.Equals(Program.Find("Templet " + n).GetComponent<UnityEngine.UI.Image>().color));

        PlayerPrefs.DeleteAll();
        GooglePlayGames.PlayGamesPlatform.signInSucceeds = false;
        try
        {
            ToMain();
            // With sign-in refused and no local prefs, progress starts again at -1 and the user
            // counts as a first access.
            Assert.Equal(-1, Core.instance.user.CurrentChapterClear);
            Assert.Equal(User.localUser.FirstAccess, Core.instance.user.UserState);
        }
        finally { GooglePlayGames.PlayGamesPlatform.signInSucceeds = true; }
    }

    [Fact]
    public void PermissionButtonsHideOnceStorageIsGranted()
    {
        ToMain();
        Tap("BtnSetting");
        Tap("BtnPermission");
        Host.Frame();
        // The phone permission button is gone after one frame.
        Assert.False(Program.Find("ButtonPhone") != null);
        UniAndroidPermission.answer = UniAndroidPermission.Answer.Deny;
        Tap("ButtonStorage");
        // A denied storage request keeps ButtonPermssion on screen. An allowed one removes both it
        // and ButtonStorage.
        Assert.NotNull(Program.Find("ButtonPermssion"));
        UniAndroidPermission.answer = UniAndroidPermission.Answer.Allow;
        Tap("ButtonStorage");
        Assert.Null(Program.Find("ButtonStorage"));
        Assert.Null(Program.Find("ButtonPermssion"));
    }
}
