// The host's part: the objects each scene and prefab of the game holds, with their fields filled as
// the inspector would, and the builders registered for the scenes the code loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Registers every scene's builder.</summary>
    public static void Register()
    {
        // Program loads Boot first. Main is built by Title. Program.InScene compares the active
        // scene's name with SceneName.ToString(), so each name registered here must match an enum
        // name exactly.
        Host.RegisterScene("Boot", Boot);
        Host.RegisterScene("FirstLoading", FirstLoading);
        Host.RegisterScene("BeforeLoad", BeforeLoad);
        Host.RegisterScene("Loading", Loading);
        Host.RegisterScene("Main", Title);
        Host.RegisterScene("Lobby", Lobby);
        // All eight chapter scenes, Chapter_0 to Chapter_7, share one builder. Chapter reads the
        // active scene's name to decide what the scene holds.
        for (int i = 0; i <= 7; i++)
            Host.RegisterScene("Chapter_" + i, Chapter);
        // This name is also the root object NumberLockScene makes and the only entry of chapter
        // 0's minigameKey, so the three must stay equal.
        Host.RegisterScene("CH0_NumberLock", NumberLockScene);
    }

    // ---- helpers, as the editor would make objects ----

    public static GameObject Obj(string name, Transform parent = null, bool active = true, params Type[] components)
    {
        // Any components given are added when the object is constructed. The parent is set with
        // worldPositionStays false, so the local transform stays as created. Activity is set last,
        // after parenting.
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// With active false, T is added to an inactive object, and Unity holds its Awake until the
    /// object is first activated. Pause, the setting page and the hint pages are built this way.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>Fills fields, public or [SerializeField], by name: Set(page, new { title = t }).</summary>
    public static T Set<T>(T target, object values)
    {
        // Each property of the anonymous object names one field of the target. For example,
        // Set(fade, new { imgBlinder = img, duration = 0.5f }) writes two fields. A shorthand such
        // as new { bleed } uses the variable's name as the field name.
        foreach (var p in values.GetType().GetProperties())
        {
            // The lookup uses the target's runtime type, not T. A misspelt name throws here
            // instead of being silently skipped.
            var f = Field(target.GetType(), p.Name) ?? throw new ArgumentException(target.GetType().Name + " has no field " + p.Name);
            f.SetValue(target, p.GetValue(values));
        }
        return target;
    }

    /// <summary>
    /// Fields are searched from the given type up through its base types, so fields declared only
    /// on a base class are found too.
    /// </summary>
    static System.Reflection.FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            // DeclaredOnly keeps each step to the fields declared on that class, which is needed
            // to reach private fields of base classes. The first match, nearest the runtime type,
            // wins.
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        // Null means no class in the chain declares the name; Set turns this into an exception.
        return null;
    }

    /// <summary>
    /// Label and Picture only add a Text or an Image. Their contents and sprites are left empty.
    /// </summary>
    public static Text Label(string name, Transform parent) => Add<Text>(name, parent);
    public static Image Picture(string name, Transform parent, bool active = true) => Add<Image>(name, parent, active);

    /// <summary>A button whose click calls a method of an object, as set in the inspector.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        // The Image added next gives the button a graphic. The button itself is just a named
        // object found by Program's tap command.
        var b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        // With a null target, no listener is added. Lobby's BtnContinue and BtnNew are built that
        // way.
        if (target != null) b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    public static Camera MakeCamera(string name, Transform parent, bool main, Vector3 position, bool orthographic = true)
    {
        // The position is set after parenting, as a world position. Every caller gives z of -10 so
        // the camera looks toward the objects at z 0.
        var cam = Add<Camera>(name, parent);
        cam.orthographic = orthographic;
        cam.transform.position = position;
        // The MainCamera tag is what lets Camera.main, Program.CameraFor's fallback, find this
        // camera.
        if (main) cam.tag = "MainCamera";
        return cam;
    }

    /// <summary>
    /// A named sprite with no texture. It is enough for fields that only need a Sprite reference.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    // ---- the first scene ----

    static void Boot()
    {
        // Boot holds a camera, the BeginUI logos with its loading bar, and DevelopCore with the
        // four prefabs it is given.
        MainCamera();

        var begin = Obj("BeginUI", null, true, typeof(RectTransform));
        var company = Add<RawImage>("CompanyLogo", begin.transform);
        var collabo = Add<RawImage>("CollaboLogo", begin.transform);
        var bar = Picture("FakeLoading", begin.transform);
        // The fake loading bar starts empty.
        bar.fillAmount = 0f;
        Set(begin.AddComponent<BeginUI>(), new { objCompanyLogo = company.gameObject, objCollaboLogo = collabo.gameObject, FakeLoading = bar });

        // DevelopCore receives the Core, in-game UI, effect UI and dialogue prefabs built below,
        // each before the Set that stores it.
        Set(Add<DevelopCore>("DevelopCore"), new
        {
            prefabCore = CorePrefab(),
            prefabInGameUI = InGameUIPrefab(),
            prefabEffectUI = EffectUIPrefab(),
            prefabDialogue = DialoguePrefab(),
            chapterName = "",
        });
    }

    static GameObject CorePrefab()
    {
        // Each manager sits as a child under Core. The Core component itself is added last, after
        // the engine and input prefabs it refers to exist.
        var core = Host.Prefab("Core");
        var t = core.transform;
        Add<AutoSaveManager>("AutoSaveManager", t);
        Set(Add<ADManager>("ADManager", t), new
        {
            android_banner_id = "test-banner",
            android_interstitial_id = "test-interstitial",
            android_rewardBasedVideo_id = "test-rewarded",
        });
        Add<GooglePlayGamesManager>("GooglePlayGamesManager", t);
        Add<LoadSceneManager>("LoadSceneManager", t);
        var sound = Add<SoundManager>("SoundManager", t);
        // The sound manager gets one BGM source and three effect sources, EFX0 to EFX2, as its own
        // children.
        Set(sound, new
        {
            bgm = Add<AudioSource>("BGM", sound.transform),
            efx = new[] { Add<AudioSource>("EFX0", sound.transform), Add<AudioSource>("EFX1", sound.transform), Add<AudioSource>("EFX2", sound.transform) },
        });
        Add<CommandManager>("CommandManager", t);
        Add<SpriteSheetManager>("SpriteSheetManager", t);
        var hr = Add<HRManager>("HRManager", t);
        // MEI is a MultiActionEventInfo on the same object as the HRManager.
        hr.MEI = hr.gameObject.AddComponent<MultiActionEventInfo>();
        Add<EventSystem>("EventSystem", t);

        var engine = Host.Prefab("GameEngine");
        engine.AddComponent<GameEngine>();
        // objGameInput lists PcInput first and MobileInput second. Both are built by InputPrefab
        // with the same settings.
        Set(core.AddComponent<Core>(), new
        {
            objGameEngine = engine,
            objGameInput = new GameInput[] { InputPrefab<PcInput>("PcInput"), InputPrefab<MobileInput>("MobileInput") },
        });
        return core;
    }

    static GameInput InputPrefab<T>(string name) where T : GameInput
    {
        // Both input kinds share minDragArea 10 and camAddForceSpeed 1, so their drag threshold
        // and camera push are equal.
        var input = Host.Prefab(name).AddComponent<T>();
        input.minDragArea = 10f;
        input.camAddForceSpeed = 1f;
        return input;
    }

    static GameObject EffectUIPrefab()
    {
        var root = Host.Prefab("EffectUI");
        // Five pointers, Pointer0 to Pointer4. Each one hides itself showTime seconds, 0.5 by
        // default, after ShowPointer.
        var pointers = new MousePointer[5];
        for (int i = 0; i < pointers.Length; i++)
            pointers[i] = Add<MousePointer>("Pointer" + i, root.transform);
        Set(root.AddComponent<EffectUI>(), new { pointers });
        return root;
    }

    static GameObject DialoguePrefab()
    {
        var root = Host.Prefab("Dialogue");
        // All five dialogue boxes hang under DialogueBox, which the manager also receives as a
        // whole.
        var box = Obj("DialogueBox", root.transform, true, typeof(RectTransform));
        var manager = root.AddComponent<DialogueBoxManager>();

        var conversation = Add<ConversationBoxController>("ConversationBox", box.transform);
        var ct = conversation.transform;
        var nameBox = Obj("NameBox", ct);
        // Portraits start hidden. There are ten in all: five positions, plus a T_ variant of each.
        Image Portrait(string n) => Picture(n, ct, false);
        // The dialogue button calls ClickThis and the skip button calls UndisplayDialogue, both on
        // the conversation controller.
        Set(conversation, new
        {
            nameBox,
            nameText = Label("NameText", nameBox.transform),
            dialogueText = Label("DialogueText", ct),
            dialogueButton = Button("DialogueButton", ct, conversation, "ClickThis"),
            skipButton = Button("SkipButton", ct, conversation, "UndisplayDialogue"),
            Left = Portrait("Left"), LeftCenter = Portrait("LeftCenter"), Center = Portrait("Center"), RightCenter = Portrait("RightCenter"), Right = Portrait("Right"),
            T_Left = Portrait("T_Left"), T_LeftCenter = Portrait("T_LeftCenter"), T_Center = Portrait("T_Center"), T_RightCenter = Portrait("T_RightCenter"), T_Right = Portrait("T_Right"),
        });

        var information = Add<InformationBoxController>("InformationBox", box.transform);
        information.dialogueText = Label("DialogueText", information.transform);

        var popup = Add<PopupInformationBoxController>("PopupInformationBox", box.transform);
        Set(popup, new
        {
            itemNameText = Label("ItemNameText", popup.transform),
            explanationText = Label("ExplanationText", popup.transform),
            popupImage = Picture("PopupImage", popup.transform),
            popupButton = Button("PopupButton", popup.transform, popup, "ClickThis"),
        });

        var illustration = Add<IllustrationBoxController>("IllustrationBox", box.transform);
        illustration.IllustrationImage = Picture("IllustrationImage", illustration.transform);

        var narration = Add<NarrationBoxController>("NarrationBox", box.transform);
        narration.narrationText = Label("NarrationText", narration.transform);
        // The narration button is stored in no field. Its only link is the listener to ClickThis.
        Button("NarrationButton", narration.transform, narration, "ClickThis");

        // For each box the manager gets both the GameObject and its controller: five pairs.
        Set(manager, new
        {
            DialogueBox = box,
            conversationBox = conversation.gameObject,
            informationBox = information.gameObject,
            popupInformationBox = popup.gameObject,
            illustrationBox = illustration.gameObject,
            narrationBox = narration.gameObject,
            conversationBoxController = conversation,
            illustrationBoxController = illustration,
            informationBoxController = information,
            narrationBoxController = narration,
            popupInformationBoxController = popup,
        });
        return root;
    }

    /// <summary>
    /// The in-game HUD. The "was it fun?" page stands beside it, so it stays up over the Lobby that the
    /// end of a chapter loads, when the HUD is hidden.
    /// </summary>
    static GameObject InGameUIPrefab()
    {
        // The Canvas sits on the root. FunPage is later parented to the root, not to the HUD.
        var root = Host.Prefab("InGameUICanvas");
        root.AddComponent<Canvas>();
        var hud = Obj("InGameUI", root.transform, true, typeof(RectTransform));
        var ui = hud.AddComponent<InGameUI>();
        var t = hud.transform;

        var background = Add<BackGround>("BackGround", t);
        // changeTime is 0.5 seconds. Black and White are blank sprites, and BG_Main and BG_Sub are
        // the two images it draws on.
        Set(background, new
        {
            Black = Blank("Black"),
            White = Blank("White"),
            BG_Main = Picture("BG_Main", background.transform),
            BG_Sub = Picture("BG_Sub", background.transform),
            changeTime = 0.5f,
        });
        var cutScene = Add<CutScene>("CutScene", t);
        Set(cutScene, new { Image_CutScene = Picture("Image_CutScene", cutScene.transform), changeTime = 0.5f });

        var mainButton = Obj("MainButton", t);
        // Pause starts inactive. BtnPause and BtnHint sit under MainButton, so
        // SetActiveMainButton(false) hides them together with the item box.
        var pause = Add<PausePage>("Pause", t, false);
        Button("BtnPause", mainButton.transform, pause, "OnClickBtnPause");
        Button("BtnHint", mainButton.transform, pause, "OnClickBtnHint");

        var itemBox = Add<ItemBoxPage>("ItemBox", mainButton.transform);
        var open = Obj("ItemBox_Open", itemBox.transform);
        // Open starts shown and Close hidden. Each panel holds the button that calls OnClick,
        // named for the state it leads to.
        var close = Obj("ItemBox_Close", itemBox.transform, false);
        Button("BtnOpen", close.transform, itemBox, "OnClick");
        Button("BtnClose", open.transform, itemBox, "OnClick");
        Set(itemBox, new { ItemBox_Open = open, ItemBox_Close = close });
        var content = Obj("Content", open.transform, true, typeof(RectTransform));
        var sizeHandler = content.AddComponent<InventoryContentSizeHandler>();
        // Cells are 100 by 100. The count starts at one column and zero rows, so each
        // PlusInventorySpace adds a row; after three items it is 1 by 3.
        sizeHandler.cellWidth = 100f;
        sizeHandler.cellHeight = 100f;
        sizeHandler.SetCellCount(1, 0);
        // InventoryManager sits on the ItemBox object. It instantiates InventoryItem prefabs under
        // Content and grows the list through ICSH.
        Set(itemBox.gameObject.AddComponent<InventoryManager>(), new { prefabObject = InventoryItemPrefab(), parent = content.transform, ICSH = sizeHandler });

        var btnBack = Button("BtnBack", t, ui, "OnClickBtnGoBack").gameObject;
        // Both back buttons start hidden, and InGameUI.Init hides them again. Their clicks are
        // forwarded to ChapterEngine.instance.
        btnBack.SetActive(false);
        var backFromMinigame = Button("BackFromMinigame", t, ui, "OnClickBtnGoBackFromMini").gameObject;
        backFromMinigame.SetActive(false);
        var buyInfo = Obj("BuyInfo", t, false);
        // The close button calls SetActive(false) on BuyInfo itself. While BuyInfo is active,
        // CheckingUnderPausePage returns true.
        Button("BtnClose", buyInfo.transform, buyInfo, "SetActive", false);

        // The pause popup: its component sits on the popup itself.
        var p = pause.transform;
        // The five pause panels (Pause, Hint, LastDialogue, Title, Lobby) all start hidden under
        // the PausePage object.
        var pausePanel = Obj("Pause", p, false);
        // Purchaser is built before the menu buttons, so its children keep the order BtnRemoveAD,
        // BtnDonate, BtnRestore.
        var purchaser = Purchaser(pausePanel.transform);
        // Each button passes a PausePage.Pause value as an int. This BtnHint is a second one;
        // Program's "tap BtnHint" picks the first active object of that name.
        Button("BtnHint", pausePanel.transform, pause, "UpdateState", (int)PausePage.Pause.Hint);
        Button("BtnLastDialogue", pausePanel.transform, pause, "UpdateState", (int)PausePage.Pause.LastDialogue);
        Button("BtnTitle", pausePanel.transform, pause, "UpdateState", (int)PausePage.Pause.Title);
        Button("BtnLobby", pausePanel.transform, pause, "UpdateState", (int)PausePage.Pause.Lobby);
        Button("BtnClosePause", pausePanel.transform, pause, "OnClickBtnClosePausePop");
        var hintPanel = Obj("Hint", p, false);
        var lastDialogue = Obj("LastDialogue", p, false);
        var toTitle = Obj("Title", p, false);
        Button("BtnYes", toTitle.transform, pause, "OnClickBtnTitle");
        var toLobby = Obj("Lobby", p, false);
        Button("BtnYes", toLobby.transform, pause, "OnClickBtnLobby");
        // objPauseUI is the PausePage object itself. This BtnBack shares its name with the HUD's,
        // so tapping needs the index when both are active.
        Set(pause, new
        {
            title = Label("Title", p),
            objPauseUI = pause.gameObject,
            objBack = Button("BtnBack", p, pause, "OnClickBtnBack").gameObject,
            objPause = pausePanel,
            objHint = hintPanel,
            objLastDialogue = lastDialogue,
            objTitle = toTitle,
            objLobby = toLobby,
            btnInAppPurchaser = purchaser.transform.GetChild(0).gameObject,
            btnInAppPurchaser2 = purchaser.transform.GetChild(1).gameObject,
            hintList = HintListPage(hintPanel.transform),
        });

        // GetComponentInChildren with true also searches inactive children. That is needed because
        // the hint page sits under the hidden Hint panel, and it returns the same page as
        // pause.hintList.
        Set(ui, new
        {
            ItemBox = itemBox,
            FunPage = FunPage(root.transform),
            background,
            cutScene,
            Pause = pause,
            HintList = pause.GetComponentInChildren<HintListPage>(true),
            MainButton = mainButton,
            BtnBack = btnBack,
            BackFromMinigame = backFromMinigame,
            BuyInfo = buyInfo,
        });
        return root;
    }

    /// <summary>The store buttons: remove the ads (its first child, which a purchase hides) and donate.</summary>
    static InAppPurchaser Purchaser(Transform parent)
    {
        // The field Pause gets by GetChild(0) is BtnRemoveAD, and by GetChild(1) BtnDonate.
        // Reordering these calls would swap them.
        var purchaser = Add<InAppPurchaser>("Purchaser", parent);
        // The remove-ads button only matters while ads are shown.
        Button("BtnRemoveAD", purchaser.transform, purchaser, "BuyProductID", InAppPurchaser.productId1).gameObject.AddComponent<HideWhenAdRemoved>();
        Button("BtnDonate", purchaser.transform, purchaser, "BuyProductID", InAppPurchaser.productId2);
        // Restore is the third child, so no field refers to it.
        Button("BtnRestore", purchaser.transform, purchaser, "RestorePurchase");
        return purchaser;
    }

    static HintListPage HintListPage(Transform parent)
    {
        // The page holds the list plus two hidden detail pages, one for text hints and one for
        // image hints.
        var page = Obj("HintListPage", parent, true, typeof(RectTransform)).AddComponent<HintListPage>();
        var list = Obj("HintList", page.transform);
        var content = Obj("Content", list.transform);

        var text = Add<HintContent>("HintContent", page.transform, false);
        // Both detail pages get the same list. ShowHint hides the list while a page is open, and
        // HideHint shows it again.
        Set(text, new { HintList = list, txtTitle = Label("Title", text.transform), txtContent = Label("Content", text.transform) });
        var image = Add<ImgHintContent>("ImgHintContent", page.transform, false);
        Set(image, new { HintList = list, txtTitle = Label("Title", image.transform), txtContent = Label("Content", image.transform), image = Picture("Image", image.transform) });

        var button = Host.Prefab("HintListButton");
        var hint = button.AddComponent<HintListButton>();
        // A click calls OnClick, which plays a rewarded video before any hint page opens.
        button.AddComponent<Button>().onClick.AddPersistentListener(hint, "OnClick");
        hint.txtHint = Label("Text", button.transform);

        // Buttons made from prefabHintList are placed under Content, inside the HintList object.
        Set(page, new { prefabHintList = button, parent = content.transform, HintList = list, hintContent = text, ImgHintContent = image });
        return page;
    }

    static AskFunPage FunPage(Transform parent)
    {
        // FunPage starts hidden. OpenFunPage shows it only while IsAsked is false.
        var page = Add<AskFunPage>("FunPage", parent, false);
        page.gameObject.AddComponent<FeedbackInvoker>();
        var t = page.transform;
        // Ask is shown first; the Fun and NoFun panels start hidden.
        var ask = Obj("Ask", t);
        Button("BtnFun", ask.transform, page, "OnClickFun");
        Button("BtnNoFun", ask.transform, page, "OnClickNoFun");
        var fun = Obj("Fun", t, false);
        var noFun = Obj("NoFun", t, false);
        // Each answer also closes the page.
        foreach (var (name, panel, method) in new[] { ("BtnReviewGo", fun, "OnClickReviewGo"), ("BtnNoReviewGo", fun, "OnClickNoReviewGo"), ("BtnMailGo", noFun, "OnClickMailGo"), ("BtnNoMailGo", noFun, "OnClickNoMailwGo") })
            Button(name, panel.transform, page, method).onClick.AddPersistentListener(page.gameObject, "SetActive", false);
        // Set returns the page it filled, so its result is the builder's result.
        return Set(page, new { Fun = fun, NoFun = noFun, Ask = ask, Panel = Obj("Panel", t) });
    }

    static GameObject InventoryItemPrefab()
    {
        var item = Host.Prefab("InventoryItem");
        // The outline starts hidden. ItemBtn is a Button on the item root itself, not on a child.
        var slot = item.AddComponent<InventoryItem>();
        Set(slot, new
        {
            Itemoutline = Obj("Outline", item.transform, false),
            ItemImage = Picture("ItemImage", item.transform),
            ItemBtn = item.AddComponent<Button>(),
        });
        return item;
    }

    // ---- loading scenes ----

    static void MainCamera() => MakeCamera("Main Camera", null, true, new Vector3(0, 0, -10));

    /// <summary>
    /// The object is named after the type, FirstLoadingUI or LoadingUI. Both get a LoadingGage
    /// image.
    /// </summary>
    static void Gauge<T>() where T : FirstLoadingUI
    {
        MainCamera();
        var ui = Add<T>(typeof(T).Name);
        ui.LoadingGage = Picture("LoadingGage", ui.transform);
    }

    static void FirstLoading() => Gauge<FirstLoadingUI>();

    static void BeforeLoad()
    {
        MainCamera();
        // BeforeLoad hands on to the Loading scene, whose gauge loads the scene LoadSceneManager
        // stored.
        Add<BeforeLoadManager>("BeforeLoadManager").nameloadScene = SceneName.Loading.ToString();
    }

    static void Loading() => Gauge<LoadingUI>();

    // ---- title and chapter select ----

    static void Title()
    {
        MainCamera();
        var logo = Add<SpriteRenderer>("Logo");
        // LogoSwitcher holds only the Logo_E sprite; the renderer starts with none.
        logo.gameObject.AddComponent<LogoSwitcher>().Logo_E = Blank("Logo_E");

        var canvas = Obj("MainUI", null, true, typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<MainUI>();
        var t = canvas.transform;
        // The setting page starts hidden. MainUI.Start calls its Init.
        var setting = Add<SettingPage>("SettingPage", t, false);
        Button("BtnStart", t, ui, "OnClickBtnStart");
        Button("BtnSetting", t, setting, "OnClickBtnSetting");
        var endPanel = Obj("EndPanel", t, false);
        Button("BtnQuit", endPanel.transform, ui, "OnClickBtnQuit");

        var s = setting.transform;
        // Every setting subpage is an inactive child of the setting page.
        GameObject Page(string name) => Obj(name, s, false);
        var main = Page("Setting");
        // Each button passes a SettingPage.Setting value as an int.
        Button("BtnLanguage", main.transform, setting, "OnClickBtnState", (int)SettingPage.Setting.Language);
        Button("BtnGameInfo", main.transform, setting, "OnClickBtnState", (int)SettingPage.Setting.GameInfo);
        Button("BtnInitialize", main.transform, setting, "OnClickBtnState", (int)SettingPage.Setting.Initialize);
        Button("BtnLogout", main.transform, setting, "OnClickBtnState", (int)SettingPage.Setting.Logout);
        Button("BtnPermission", main.transform, setting, "OnClickBtnState", (int)SettingPage.Setting.Permission);
        Button("BtnClose", main.transform, setting, "OnClickBtnCloseSettingPop");
        var language = Page("Language");
        // Enum values follow declaration order, so BtnKor passes 0 and BtnEng passes 1.
        Button("BtnKor", language.transform, setting, "OnClickBtnLanguage", (int)Language.Kor);
        Button("BtnEng", language.transform, setting, "OnClickBtnLanguage", (int)Language.Eng);
        var initialize = Page("Initialize");
        Button("BtnYes", initialize.transform, setting, "OnClickBtnInitalize");
        var logout = Page("Logout");
        Button("BtnYes", logout.transform, setting, "OnClickBtnLogout");
        var permission = Page("Permission");
        // Only ButtonStorage has a listener, RequestPermissionStorage. ButtonPhone and
        // ButtonPermssion are plain objects.
        var permissions = Add<PermissionManager>("PermissionManager", permission.transform);
        Set(permissions, new
        {
            ButtonPhone = Obj("ButtonPhone", permissions.transform),
            ButtonStorage = Button("ButtonStorage", permissions.transform, permissions, "RequestPermissionStorage").gameObject,
            ButtonPermssion = Obj("ButtonPermssion", permissions.transform),
        });
        // This purchaser is a child of the setting page, and PurchaserButton refers to the
        // purchaser object itself.
        var purchaser = Purchaser(s);
        // GameInfo, BuyInfo and NoticeDataReset are made inline and have no buttons.
        Set(setting, new
        {
            title = Label("Title", s),
            objSettingUI = setting.gameObject,
            objBack = Button("BtnBack", s, setting, "OnClickBtnBack").gameObject,
            objSetting = main,
            objLanguage = language,
            objGameInfo = Page("GameInfo"),
            objInitialize = initialize,
            objLogout = logout,
            objPermssion = permission,
            objBuyInfo = Page("BuyInfo"),
            PurchaserButton = purchaser.gameObject,
            objNoticeDataReset = Page("NoticeDataReset"),
        });
        Set(ui, new { setting, EndPanel = endPanel });
    }

    static void Lobby()
    {
        MainCamera();
        var canvas = Obj("LobbyUI", null, true, typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<LobbyUI>();
        var t = canvas.transform;

        var continueOrNew = Obj("UIContinueOrNew", t, false);
        var donate = Obj("DonatePanel", t, false);
        var purchaser = Add<InAppPurchaser>("Purchaser", donate.transform);
        Button("BtnDonate", purchaser.transform, purchaser, "BuyProductID", InAppPurchaser.productId2);
        // BtnClose hides its own panel. Construction's close button works the same way.
        Button("BtnClose", donate.transform, donate, "SetActive", false);
        var buyInfo = Obj("BuyInfo", t, false);
        var construction = Obj("Construction", t, false);
        Button("BtnClose", construction.transform, construction, "SetActive", false);
        Set(ui, new
        {
            btnContinue = Button("BtnContinue", continueOrNew.transform, null, null),
            btnNew = Button("BtnNew", continueOrNew.transform, null, null),
            UIContinueOrNew = continueOrNew,
            DonatePanel = donate,
            BuyInfo = buyInfo,
            Construction = construction,
        });

        var list = Obj("ChapterList", t, true, typeof(RectTransform));
        var content = Obj("Content", list.transform, true, typeof(RectTransform));
        // The handler sits on ChapterList, while buttons go under Content. Set fills its fields in
        // this frame, before Start runs Init.
        var handler = list.AddComponent<SelectChapterContentSizeHandler>();
        var names = new string[10];
        var images = new Sprite[10];
        for (int i = 0; i < names.Length; i++)
        {
            // Indices 0 to 7 get Chapter0 to Chapter7, and 8 and 9 get "Coming soon". Init makes
            // one ButtonChapter per name, ten in all, and sets ten columns by one row.
            names[i] = i <= 7 ? "Chapter" + i : "Coming soon";
            images[i] = Blank("Chapter" + i);
        }
        Set(handler, new { names, images, prefabObject = ChapterButtonPrefab(), parent = content.transform, spacingWidth = 10f });
    }

    static GameObject ChapterButtonPrefab()
    {
        var root = Host.Prefab("ButtonChapter");
        // LoadChapter is the button's only listener. Init later passes each ButtonChapter its
        // index and CurrentChapterClear.
        var chapter = root.AddComponent<ButtonChapter>();
        var t = root.transform;
        // The Complete mark starts hidden; Image, Templet, Num and Name are children of the root.
        Set(chapter, new
        {
            chapterCompleteImage = Obj("Complete", t, false),
            chapterImage = Picture("Image", t),
            chapterTemplet = Picture("Templet", t),
            chapterNum = Label("Num", t),
            chapterName = Label("Name", t),
            chapterButton = Button("Button", t, chapter, "LoadChapter"),
        });
        return root;
    }
}
