/*
 * Checks start-up from end to end. One test loads the Chapter_0 script tables through a
 * ResourceManager wired to a GameScriptManager, then queries those tables. The other tests boot
 * the whole program, step it frame by frame through Host, and assert on scenes, managers, UI
 * singletons, the banner flag and the quit request. Each Host.RunUntil call is wrapped in
 * Assert.True, so a flow that stalls past its frame limit fails the test instead of hanging it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void ChapterTablesLoadThroughTheResourceManager()
    {
        var gsm = new GameScriptManager();
        var rm = new ResourceManager();
        // Init has to run before LoadGameScript, because it hands the resource manager the script
        // manager that the queries below read from.
        rm.Init(gsm, new SoundResourceManager());
        rm.LoadGameScript("Chapter_0");

        Assert.Equal("ZoomIn", gsm.GetValue<ObjectList, string>("Desk", "ActionEventType1"));
        Assert.True(gsm.KeyCheck<ItemList>("Item_Key"));
        Assert.False(gsm.KeyCheck<ItemList>("Desk"));
        // The item table holds two keys, so index 1 is the last valid one. Index 2 is past the
        // end, and the test expects an empty string for it rather than an exception.
        Assert.Equal(2, gsm.CountKey<ItemList>());
        Assert.Equal("Item_Letter", gsm.GetKey<ItemList>(1));
        Assert.Equal(string.Empty, gsm.GetKey<ItemList>(2));
        // Game text is looked up by row key and then by language column.
        Assert.Equal("Setting", gsm.GetValue<GameText, string>("setting", "Eng"));
    }
}

public class BootFlowTests : GameTest
{
    [Fact]
    public void BootMakesEveryManagerAndPassesTheLoadingScenesToMain()
    {
        Program.Boot();
        // Each active scene is recorded once, in order of appearance. A name is appended only when
        // it differs from the last entry, so a scene that stays active for many frames counts
        // once.
        var scenes = new System.Collections.Generic.List<string>();
        bool logosEnded = false;
        float gauge = 0f;
        Assert.True(Host.RunUntil(() =>
        {
            string name = SceneManager.GetActiveScene().name;
            if (name != null && (scenes.Count == 0 || scenes[^1] != name)) scenes.Add(name);
            // This is sampled only while Boot is active. The logos count as ended once BeginUI
            // reports its action done and the fake loading bar has reached at least 0.38.
            if (name == "Boot") logosEnded = BeginUI.instance.ActionEnd && BeginUI.instance.FakeLoading.fillAmount >= 0.38f;
            // FirstLoadingUI.instance is null-checked before use. The last fill read in this scene
            // must be exactly 1 by the time the scene changes.
            if (name == "FirstLoading" && FirstLoadingUI.instance != null) gauge = FirstLoadingUI.instance.LoadingGage.fillAmount;
            return Program.InScene(SceneName.Main);
        }, 6000));

        Assert.Equal(new[] { "Boot", "FirstLoading", "BeforeLoad", "Loading", "Main" }, scenes);
        Assert.True(logosEnded);
        Assert.Equal(1f, gauge);
        var core = Core.instance;
        Assert.True(core.GameStartReady);
        Assert.True(core.RM != null && core.GSM != null && core.SRM != null && core.SDM != null && core.user != null && core.option != null);
        Assert.True(core.ASM != null && core.ADM != null && core.GPGSM != null && core.input is PcInput);
        Assert.NotNull(Object.FindObjectOfType<GameEngine>());
        Assert.True(InGameUI.instance != null && DialogueBoxManager.instance != null && EffectUI.instance != null);
        Assert.True(Object.FindObjectOfType<DevelopCore>().IsLoaded);
        // At Main the in-game UI exists but is inactive, and no banner is shown. The next test
        // expects the banner to be shown in the lobby.
        Assert.False(InGameUI.instance.gameObject.activeInHierarchy);
        Assert.False(GoogleMobileAds.Api.BannerView.Shown);
    }

    [Fact]
    public void AChapterLoadsThroughTheLoadingSceneWithTheBannerAndTheInGameUI()
    {
        ToLobby();
        Assert.True(GoogleMobileAds.Api.BannerView.Shown);
        // LoadChapter is called directly on the ButtonChapter above "Button 0". One frame later
        // the Loading scene must be active, before the chapter scene arrives.
        Program.Find("Button 0").GetComponentInParent<ButtonChapter>().LoadChapter();
        Host.Frame();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Chapter_0), 600));
        Assert.Equal(0, LoadSceneManager.instance.curChapter);
        Assert.True(GoogleMobileAds.Api.BannerView.Shown);
        Assert.True(InGameUI.instance.gameObject.activeInHierarchy && DialogueBoxManager.instance.gameObject.activeInHierarchy);
        Assert.True(LoadSceneManager.instance.IsInGameScene());
    }

    [Fact]
    public void EscapeTogglesTheEndPanelClosesTheSettingPageLeavesTheLobbyAndTheEndPanelQuits()
    {
        ToMain();
        Escape();
        Assert.True(MainUI.instance.EndPanel.activeSelf);
        Escape();
        Assert.False(MainUI.instance.EndPanel.activeSelf);
        Tap("BtnSetting");
        Assert.True(MainUI.instance.setting.gameObject.activeSelf);
        Escape();
        Assert.False(MainUI.instance.setting.gameObject.activeSelf);
        Assert.False(MainUI.instance.EndPanel.activeSelf);

        // Start leads to the Lobby, and Escape there returns to Main and hides the banner. Escape
        // in Main opens the end panel, and its quit button raises Host.quitRequested.
        Tap("BtnStart");
        Assert.True(Program.InScene(SceneName.Lobby));
        Escape();
        Assert.True(Program.InScene(SceneName.Main));
        Assert.False(GoogleMobileAds.Api.BannerView.Shown);
        Assert.False(Host.quitRequested);
        Escape();
        Tap("BtnQuit");
        Assert.True(Host.quitRequested);
    }
}
