/*
 * Covers the main screen's settings pages, the options read from Setting.ini, user progress,
 * sound, chapter selection and auto-save. Each test starts from main, the lobby or chapter 0.
 * Tests tap buttons by name or call page methods, then check titles, stored files, PlayerPrefs and
 * manager state. Setting.ini holds three comma-separated fields: two flags, then the language
 * code. The auto-save test reads autoSaveData.json as text, then loads it back and checks each
 * saved part.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    string SettingIni => Path.Combine(dataRoot, "Setting.ini");

    [Fact]
    public void EachSettingPageShowsItsTitleAndDeleteDataResetsProgress()
    {
        ToMain();
        var page = MainUI.instance.setting;
        // A cleared chapter is set first, so Delete Data has progress to reset.
        Core.instance.user.CurrentChapterClear = 4;
        Tap("BtnSetting");
        Assert.Equal("Setting", page.title.text);
        Tap("BtnLanguage");
        Assert.Equal("Language", page.title.text);
        // The Kor and Back buttons exist only while the Language page is open.
        Assert.True(Program.Find("BtnKor") != null && Program.Find("BtnBack") != null);
        Tap("BtnBack");
        Assert.Equal("Setting", page.title.text);
        Assert.Null(Program.Find("BtnKor"));
        // OnClickBtnBack returns to the settings list before each button, so every page opens from
        // there. The loop ends on Delete Data, which BtnYes then confirms.
        foreach (var (button, title) in new[] { ("BtnGameInfo", "Game Info"), ("BtnPermission", "Permission"), ("BtnLogout", "Logout"), ("BtnInitialize", "Delete Data") })
        {
            page.OnClickBtnBack();
            Tap(button);
            Assert.Equal(title, page.title.text);
        }
        Tap("BtnYes");
        // Progress goes back to -1, where no chapter is cleared, and the PlayerPrefs key is
        // removed.
        Assert.Equal(-1, Core.instance.user.CurrentChapterClear);
        Assert.False(PlayerPrefs.HasKey("chapterclear"));
        Assert.NotNull(Program.Find("NoticeDataReset"));

        // Logout is opened by its state number instead of a tap. Confirming it signs out of Play
        // Games and leaves a guest local user.
        page.OnClickBtnState((int)SettingPage.Setting.Logout);
        Tap("BtnYes");
        Assert.False(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated());
        Assert.Equal(User.localUser.Guest, Core.instance.SDM.GetLocalUser());

        Tap("BtnRemoveAD");
        Assert.Equal("Purchase", page.title.text);
        page.OnClickBtnState((int)SettingPage.Setting.Setting);
        Tap("BtnClose");
        Assert.False(page.gameObject.activeSelf);
        // Closing the page writes the options: both flags on and English.
        Assert.Equal("True,True,Eng", File.ReadAllText(SettingIni).Trim());
    }

    [Fact]
    public void ChoosingALanguageSavesItAndReloadsMainInIt()
    {
        ToMain();
        var oldMain = MainUI.instance;
        Tap("BtnSetting");
        Tap("BtnLanguage");
        Tap("BtnKor");
        // Choosing a language reloads the main scene, so the test waits up to 300 frames for a new
        // MainUI instance.
        Assert.True(Host.RunUntil(() => MainUI.instance != oldMain && Program.InScene(SceneName.Main), 300));
        Assert.Equal("True,True,Kor", File.ReadAllText(SettingIni).Trim());
        Tap("BtnSetting");
        // The settings title now comes from the Korean text.
        Assert.Equal("설정", MainUI.instance.setting.title.text);
        Assert.Equal("Kor", new Option().CurrentLanguage());
    }

    [Fact]
    public void OptionsComeFromSettingIniOrTheDeviceLanguageAndSwitchTheSound()
    {
        // The device reports Korean, and the finally block sets it back to English for later
        // tests.
        Application.systemLanguage = SystemLanguage.Korean;
        try
        {
            ToMain();
            // At this point the device language decides the option, giving Kor.
            Assert.Equal("Kor", Core.instance.option.CurrentLanguage());
            Assert.Equal("Korean", Core.instance.GetDeviceLanguage());
            // In Korean the logo sprite is left empty, unlike the Logo_E sprite shown in English.
            Assert.Null(Program.Find("Logo").GetComponent<SpriteRenderer>().sprite);

            // With both flags off, the music source is muted and a played effect leaves no
            // one-shots on any effect source.
            File.WriteAllText(SettingIni, "False,False,Eng\n");
            var option = new Option();
            Assert.Equal("Eng", option.CurrentLanguage());
            Core.instance.option = option;
            option.SetOptionFromSetting();
            Assert.True(SoundManager.instance.bgm.mute);
            Core.instance.SRM.GetAudioData("Get_Item", out var clip);
            SoundManager.instance.PlayGameEFX(clip);
            Assert.All(SoundManager.instance.efx, s => Assert.Empty(s.oneShots));

            Application.systemLanguage = SystemLanguage.English;
            File.WriteAllText(SettingIni, "True,True,Kor\n");
            Assert.Equal("Eng", new Option().CurrentLanguage());
        }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void LocalisersFollowTheCurrentLanguage()
    {
        ToMain();
        Assert.Equal("Logo_E", Program.Find("Logo").GetComponent<SpriteRenderer>().sprite.name);
        Text label = null, earned = null;
        Text[] places = null;
        Host.Build(() =>
        {
            // The localisers are built after main is up, and the three frames below let them fill
            // their labels.
            var desk = Scenes.Add<DanDeskLocallizer>("DanDesk");
            places = Enumerable.Range(0, 6).Select(i => Scenes.Label("Label" + i, desk.transform)).ToArray();
            Scenes.Set(desk, new { Eva = places[0], Eva_2 = places[1], Bethel = places[2], Molly = places[3], Rothem = places[4], Rothem2 = places[5] });
            var convert = Scenes.Add<ConvertTextLanguage>("Quest");
            label = Scenes.Label("QuestText", convert.transform);
            convert.convertText = new[] { new ConvertTextLanguage.GameTextLanguage { textBox = label, index = "quest00" } };
            earned = Scenes.Label("EarnedTotalTime", convert.transform);
            convert.gameObject.AddComponent<OfficeDoorLocallizer>().EarnedTotalTime = earned;
        });
        Host.Frames(3);
        Assert.Equal("Get out of the room", label.text);
        Assert.Equal("Earned Time", earned.text);
        // Six labels get five names, with Eva and Rothem each used twice.
        Assert.Equal("Eva Eva Bethel Molly Rothem Rothem", string.Join(" ", places.Select(l => l.text)));
        var language = new GameObject("Language").AddComponent<LanguageManager>();
        language.SetCurLanguage(LanguageManager.SystemLanguage.English);
        Assert.Equal("Eng", language.EnumToString());
    }
}

public class UserDataTests : GameTest
{
    [Fact]
    public void ChapterClearOnlyRisesWithinRangeAndIsKeptLocally()
    {
        ToMain();
        var user = Core.instance.user;
        var sdm = Core.instance.SDM;
        // First access is reported until the access info has been stored.
        Assert.True(sdm.CheckingFirstAccess());
        sdm.SetAccessInfoFromPlayerPrefs();
        Assert.False(sdm.CheckingFirstAccess());

        // Only 3 is kept: 1 would lower progress, and 8 and -2 are out of range.
        user.CurrentChapterClear = 3;
        user.CurrentChapterClear = 1;
        user.CurrentChapterClear = 8;
        user.CurrentChapterClear = -2;
        Assert.Equal(3, user.CurrentChapterClear);
        // The kept value is also stored in PlayerPrefs.
        Assert.Equal(3, sdm.GetChapterClearFromPlayerPrefs());

        user.CurrentRemoveAD = true;
        user.DonatedBuy = true;
        // A new User built on the same data manager reads back the ad flag, the donation flag and
        // the chapter.
        var again = new User(sdm);
        Assert.True(again.CurrentRemoveAD && again.DonatedBuy);
        Assert.Equal(3, again.CurrentChapterClear);

        user.InitializeUserData();
        Assert.Equal(-1, user.CurrentChapterClear);
    }
}

public class SoundTests : GameTest
{
    [Fact]
    public void BgmPausesAndResumesEffectsRotateAndMixersFollowTheChapter()
    {
        ToMain();
        var sound = SoundManager.instance;
        Assert.True(Core.instance.SRM.GetAudioData("Get_Item", out var clip));
        // Pausing and replaying with no clip played leaves the music stopped.
        sound.PauseGameBGM();
        sound.ReplayGameBGM();
        Assert.False(sound.bgm.isPlaying);

        sound.PlayGameBGM(clip);
        sound.PauseGameBGM();
        Assert.False(sound.bgm.isPlaying);
        sound.ReplayGameBGM();
        Assert.True(sound.bgm.isPlaying);

        // Four effects end as 2, 1 and 1 across the three sources, so the first source took two of
        // them.
        for (int i = 0; i < 4; i++) sound.PlayGameEFX(clip);
        Assert.Equal(new[] { 2, 1, 1 }, sound.efx.Select(s => s.oneShots.Count));

        // Output 0 sends music to BGM and effects to SFX; output 4 moves the first effect source
        // to SFX_Sub.
        sound.SetOutput(0);
        Assert.Equal("BGM", sound.bgm.outputAudioMixerGroup.name);
        Assert.Equal("SFX", sound.efx[2].outputAudioMixerGroup.name);
        sound.SetOutput(4);
        Assert.Equal("SFX_Sub", sound.efx[0].outputAudioMixerGroup.name);

        // Steps use the loaded chapter's sounds; ten frames later, the second effect source's
        // latest one-shot is a chapter 3 step.
        Core.instance.RM.LoadSoundResource("Chapter_3");
        sound.PlaySteps();
        Host.Frames(10);
        Assert.StartsWith("CH3_WalkingBackStreet", sound.efx[1].oneShots.Last().name);
    }
}

public class ChapterSelectTests : GameTest
{
    static ButtonChapter Chapter(int n) => Program.Find("Button " + n).GetComponentInParent<ButtonChapter>();

    static void ReenterLobby()
    {
        // From the lobby, Escape goes back to main; anywhere else, main is loaded directly. Either
        // way the test waits for loading to finish and starts the lobby again, so the buttons show
        // the new progress.
        if (Program.InScene(SceneName.Lobby)) Escape();
        else LoadSceneManager.instance.LoadScene(SceneName.Main);
        Host.Frames(2);
        Host.RunUntil(() => !Program.Loading(), 3000);
        Tap("BtnStart");
    }

    [Fact]
    public void LockedReplayDonationAndConstructionChapters()
    {
        ToLobby();
        // There are ten chapter buttons, and the first is chapter 0.
        Assert.Equal(10, Object.FindObjectsOfType<ButtonChapter>().Length);
        Assert.Equal("Chapter 0", Program.Find("Num").GetComponent<Text>().text);
        // With nothing cleared, chapter 1 is locked and the lobby stays.
        Tap("Button 1");
        Assert.True(Program.InScene(SceneName.Lobby));

        // Once 7 is cleared, chapter 7 offers a donation and chapter 8 shows it is under
        // construction; neither leaves the lobby.
        Core.instance.user.CurrentChapterClear = 7;
        ReenterLobby();
        Tap("Button 7");
        Assert.True(LobbyUI.instance.DonatePanel.activeSelf);
        Assert.True(Program.InScene(SceneName.Lobby));
        Tap("Button 8");
        Assert.True(LobbyUI.instance.Construction.activeSelf);

        // An earlier chapter loads as a replay, with auto-save off.
        Tap("Button 3");
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Chapter_3), 600));
        Assert.False(Core.instance.ASM.IsOnAutoSave);
        Assert.Equal(3, LoadSceneManager.instance.curChapter);
    }

    [Fact]
    public void TheNextChapterWithASaveAsksContinueOrNew()
    {
        ToLobby();
        var asm = Core.instance.ASM;
        // A chapter 0 save with one route entry makes chapter 0 ask whether to continue or start
        // new.
        asm.CreateNewData(0);
        asm.Data.routeData.Push("Room");
        Tap("Button 0");
        Assert.True(LobbyUI.instance.UIContinueOrNew.activeSelf);
        Tap("BtnContinue");
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Chapter_0), 600));
        Assert.True(LoadSceneManager.instance.GameContinue && asm.IsOnAutoSave);
        // Continue keeps the saved route unchanged.
        Assert.Single(asm.Data.routeData);

        ReenterLobby();
        // After re-entering the lobby, the prompt is closed.
        Assert.False(LobbyUI.instance.UIContinueOrNew.activeSelf);
        Tap("Button 0");
        Tap("BtnNew");
        Assert.True(Host.RunUntil(() => Program.InScene(SceneName.Chapter_0), 600));
        Assert.False(LoadSceneManager.instance.GameContinue);
        // New starts over with an empty route.
        Assert.Empty(asm.Data.routeData);
    }
}

public class AutoSaveTests : GameTest
{
    [Fact]
    public void ChangesAreWrittenEveryTenSecondsWhenAllowedAndOnPauseAndQuit()
    {
        PlayChapter0();
        string path = Path.Combine(Application.persistentDataPath, "autoSaveData.json");
        // Once chapter 0 is playing, the save file already holds chapter 0.
        Assert.Contains("\"currentChapter\": \"0\"", File.ReadAllText(path));

        Tap("Lamp");
        Tap("Safe");
        // While the minigame opened by Safe is up, 660 frames pass and the lamp change is not
        // written.
        Host.Frames(660);
        Assert.DoesNotContain("LampOn", File.ReadAllText(path));
        Tap("BackFromMinigame");
        // Once back from the minigame, the periodic save writes the change within 660 frames.
        Assert.True(Host.RunUntil(() => File.ReadAllText(path).Contains("LampOn"), 660));

        Tap("Drawer");
        Host.Frames(40);
        // Pausing writes the drawer move at once.
        Host.Pause(true);
        Assert.Contains("Drawer", File.ReadAllText(path));
        Tap("Desk");
        // A chained Gift action gives Item_Key with no popup, and quitting then writes the current
        // scene.
        ChapterActionTests.Chain(ChapterActionTests.Row("Gift", "end", 0, "GetItemNoPopup", "Item_Key"));
        HRManager.instance.PrevActionEvent("Gift");
        Host.Frames(2);
        Host.Quit();
        Assert.Contains("\"currentScene\": \"DeskView\"", File.ReadAllText(path));

        var asm = Core.instance.ASM;
        // Loading back restores the chapter, moved objects, active states, the item and the route,
        // with DeskView listed before Room.
        asm.LoadGameData();
        Assert.True(asm.Data.IsExistData);
        Assert.Equal(0, asm.Data.currentChapter);
        Assert.Equal(new[] { "Drawer" }, asm.Data.objMoveData);
        Assert.True(asm.Data.objActiveData["LampOn"] && !asm.Data.objActiveData["Lamp"]);
        Assert.Equal(new[] { "DeskView", "Room" }, asm.Data.routeData);
        Assert.Contains("Item_Key", asm.Data.itemData);
    }
}
