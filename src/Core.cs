/*
 * Boots the game's shared services once, in a fixed order, then raises GameStartReady. Awake
 * registers the first Core as the static instance and keeps its root object across scene loads.
 * Init sets the frame rate and starts CoreInit, which waits for each step coroutine in turn:
 * resource and script managers, game engine, input, Google Play Games, user and autosave data,
 * ads, then options. GameEngine waits on GameStartReady before it loads the main scene.
 */
using System.Collections;
using UnityEngine;

//코어는 ResourceManager와 GameInput등을 관리함
public class Core : MonoBehaviour
{
    public static Core instance = null;
    public GameObject objGameEngine;

    public GooglePlayGamesManager GPGSM;
    public ResourceManager RM;
    public GameScriptManager GSM;
    public SaveDataManager SDM;
    public AutoSaveManager ASM;
    public SoundResourceManager SRM;
    public ADManager ADM;
    public Option option;
    public GameInput[] objGameInput;
    [HideInInspector] public GameInput input;

    bool gameReady = false;
    [HideInInspector]
    public bool GameStartReady
    {
        get
        {
            return gameReady;
        }
    }

    public User user;
    public bool developCore = false;
    public GameInputType InputType = GameInputType.Default;

    private void Awake()
    {
        // Only the first Core to wake becomes instance and has its root object kept across scene
        // loads.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }

    public void Init()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(CoreInit());
    }

    private IEnumerator CoreInit()
    {
        // When BeginUI exists, each step is followed by a progress call and two frame yields, so
        // boot spans several frames instead of one.
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // ResourceManager, 
        yield return StartCoroutine(CreateManager());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // 인풋 생성
        yield return StartCoroutine(CreateGameInput());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // 안드로이드 구글 로그인
        yield return StartCoroutine(InitializeAndroid());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // 플레이어 데이터 로드
        yield return StartCoroutine(LoadSavedData());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // 광고 등록
        yield return StartCoroutine(LoadAD());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        // 옵션 로드
        yield return StartCoroutine(LoadOption());
        if (BeginUI.instance != null)
        {
            BeginUI.instance.DelayedProgress(0.03f);
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        Debug.Log("===== CoreInit Complete ");

        // 인게임 시작
        gameReady = true;

        yield return null;
    }

    private IEnumerator CreateManager()
    {
        RM = new ResourceManager();
        GSM = new GameScriptManager();
        SRM = new SoundResourceManager();

        // RM.Init loads the Main sounds and four script files into GSM and SRM right away, so all
        // three managers must be created before this call.
        RM.Init(GSM, SRM);

        // 게임엔진을 생성한다.
        if (developCore == false)
        {
            // Replaces the prefab reference with the spawned copy parented under Core; with
            // developCore on, objGameEngine stays the unspawned reference.
            objGameEngine = Instantiate(objGameEngine, transform);
        }

        Debug.Log("===== CreateManager Complete ");

        yield return null;
    }

    private IEnumerator CreateGameInput()
    {
        // Index 0 serves PcInput and every other type, including Default, while index 1 serves
        // only MobileInput, so objGameInput needs one entry, or two for mobile.
        switch (InputType)
        {
            case GameInputType.PcInput:
                input = Instantiate(objGameInput[0], transform);
                break;
            case GameInputType.MobileInput:
                input = Instantiate(objGameInput[1], transform);
                break;
            default:
                input = Instantiate(objGameInput[0], transform);
                break;
        }

        Debug.Log("===== CreateGameInput Complete ");
        yield return null;
    }

    private IEnumerator InitializeAndroid()
    {
        GPGSM = GooglePlayGamesManager.instance;
        GPGSM.Init();

        Debug.Log("===== Initialize Android Complete ");
        yield return null;
    }

    private IEnumerator LoadSavedData()
    {
        // 게임 데이터 로드
        SDM = new SaveDataManager();
        // User takes SDM in its constructor, so SDM has to be created first.
        user = new User(SDM);

        ASM = AutoSaveManager.instance;
        // LoadGameData resets Data through Init, then fills it from the autosave file if one
        // exists; AutoSaveManager.instance must already be set by its own Awake.
        ASM.LoadGameData();

            yield return null;
    }

    private IEnumerator LoadAD()
    {
        ADM = ADManager.instance;
        ADM.Init();

        yield return null;
    }

    private IEnumerator LoadOption()
    {
        option = new Option();
        option.SetOptionFromSetting();

        Debug.Log("===== LoadOption Complete ");

        yield return null;
    }

    public void SaveDeviceLanguage(string language)
    {
        PlayerPrefs.SetString("DeviceLanguage", language);
    }

    public string GetDeviceLanguage()
    {
        return PlayerPrefs.GetString("DeviceLanguage");
    }

    public bool IsSavedDevice()
    {
        // Tells whether a language was ever saved; without one, GetDeviceLanguage returns
        // PlayerPrefs' empty-string default.
        return PlayerPrefs.HasKey("DeviceLanguage");
    }
}
