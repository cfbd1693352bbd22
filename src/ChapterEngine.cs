/*
 * Runs one chapter through a per-frame state machine. It waits for the core to be ready, registers
 * every chapter scene and requested minigame, and shows the start scene. It then either runs the
 * opening event or restores saved progress before normal play begins. A scene switch hides all
 * scenes, shows one, and hands its camera, pivot and rotation limits to the input system, while a
 * stack of scene names records the route the back button walks. Minigames load asynchronously,
 * register by object name, and are swapped in over the chapter scene with input locked; zoom and
 * fade coroutines report completion to HRManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum CustomCameraMode
{
    Orthographic = 0,
    Perspective
};

public enum SceneChangeType
{
    Action = 0,
    LeftDirection,
    RightDirection,
    None
};

public enum InGameStep
{
    Start = 0,
    PrevEvent,
    GameFlow,
    End
};

//  ChapterScene 하나 이상 변수에 갖고 있는 Engine - 모든 ChapterScene Init 함수 호출
//  현재 ChapterScene GameObject 활성화, Current Scene ChapterScene에서 가져옴
//  현재 ChapterScene Input set 관련 - Camera, Pivot, Move Type, Set Camera번호 등... 맞추기

public class ChapterEngine : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static ChapterEngine instance = null;

    /// <summary>
    /// Inspector pairing of a scene with its key; floorKey becomes the lookup key for every scene
    /// change and for saved scene names.
    /// </summary>
    [System.Serializable]
    public struct ChapterData {
        public string floorKey;
        public ChapterScene chapter;
    }

    /// <summary>
    /// Event key sent to HRManager when the PrevEvent step runs; an empty string skips the opening
    /// event.
    /// </summary>
    public string prevEventKey;
    protected bool prevEventEnd = false;
    /// <summary>
    /// Set by CompleteChapter and polled by GameFlowProcess to move the state machine to End.
    /// </summary>
    protected bool chapterEnd = false;

    protected AutoSaveManager ASM
    {
        get { return Core.instance.ASM; }
    }

    /// <summary>
    /// Becomes true only as the last step of Init, so StartProcess calls Init until it completes
    /// and skips it afterwards.
    /// </summary>
    public bool EngineReady = false;

    public ChapterData[] chapterScene;
    public ChapterScene currentScene = null;
    /// <summary>
    /// Built by Init from chapterScene and keyed by floorKey; a duplicate key makes Add throw.
    /// </summary>
    public Dictionary<string, ChapterScene> chapterSceneList;
    public InGameStep GameProcess = InGameStep.Start;

    public GameObject objStartChapterScene;

    /// <summary>
    /// Minigame names requested from LoadSceneManager; its length is the count StartProcess waits
    /// for before play can begin.
    /// </summary>
    public string[] minigameKey;
    /// <summary>
    /// Incremented once per AddMiniGameSceneList call; start-up proceeds only once it reaches
    /// minigameKey.Length.
    /// </summary>
    protected int countLoadMinigame = 0;
    public MinigameBase currentMinigameScene = null;
    public Dictionary<string, MinigameBase> minigameSceneList;

    /// <summary>
    /// Route of visited scene names with the current scene on top; GoBack pops it,
    /// ChangeChapterPlace restarts it and saved data may replace it.
    /// </summary>
    public Stack<string> traceScene;

    private string eventBackKey = "GoBack";
    private string eventMiniBackKey = "MiniGoBack";
    /// <summary>
    /// Zoom amounts of 0.1 units of orthographic size or 1 degree of field of view, applied over
    /// changingTime (0.4 seconds).
    /// </summary>
    private float offsetOrthographic = 0.1f;
    private float offsetPerspective = 1.0f;
    private float changingTime = 0.4f;

    public ChapterScene startChapterScene = null;

    protected void Awake()
    {
        if (null == instance)
        {
            instance = this;
        }
    }

    void Start()
    {
        // 전면 광고 - 첫스테이지 시작 시(스테이지 클리어 0) 광고 표시
        if (0 <= Core.instance.user.CurrentChapterClear && LoadSceneManager.instance.curChapter != 7 && !Core.instance.user.CurrentRemoveAD)
        {
            // 전면광고 enable - for first Chapter
            Core.instance.ADM.IsForChapterStart = true;
            Core.instance.ADM.ShowRewardBasedVideoAd();
        }
    }

    /// <summary>
    /// Builds both lookup tables, initialises and hides every chapter scene, and requests each
    /// minigame load. It then shows the start scene and initialises inventory, multi-action info,
    /// UI, dialogue and effects. Minigame loading is only requested here; StartProcess waits
    /// separately for the loads to register.
    /// </summary>
    protected void Init()
    {
        chapterSceneList = new Dictionary<string, ChapterScene>();
        minigameSceneList = new Dictionary<string, MinigameBase>();
        currentMinigameScene = new MinigameBase();

        traceScene = new Stack<string>();

        for(int i = 0; i < chapterScene.Length; i++)
        {
            chapterScene[i].chapter.Init();
            chapterScene[i].chapter.gameObject.SetActive(false);
            // Scenes are stored under floorKey, not under their GameObject names.
            chapterSceneList.Add(chapterScene[i].floorKey, chapterScene[i].chapter);
        }

        countLoadMinigame = 0;
        for (int i = 0; i < minigameKey.Length; i++)
        {
            LoadMiniGameScene(minigameKey[i]);
        }

        // With an explicit start object, its ChapterScene component is used; that scene must also
        // be listed in chapterScene for the lookup below to succeed.
        if(objStartChapterScene == null)
        {
            // With no explicit start object, the first scene is the start scene.
            if (chapterScene.Length > 0)
            {
                chapterScene[0].chapter.gameObject.SetActive(true);
                startChapterScene = chapterScene[0].chapter;
            }
        }
        else
        {
            startChapterScene = objStartChapterScene.gameObject.GetComponent<ChapterScene>();
        }

        // The start scene is looked up by GameObject name in a table keyed by floorKey, so its
        // floorKey must equal its object name or the dictionary throws. With no start object and
        // an empty chapterScene array, startChapterScene is still null here.
        ChangeChapterScene(startChapterScene.gameObject.name);

        Core.instance.user.GetInventoryManager().InitializeInventory();
        HRManager.instance.MEI.Init();

        InGameUI.instance.Init();

        // init Message
        DialogueBoxManager.instance.UndisplayDialogue();

        EffectUI.instance.Init();

        EngineReady = true; 
    }

    void LoadMiniGameScene(string sceneName)
    {
        LoadSceneManager.instance.LoadMinigameScene(sceneName);
    }

    // call Event by Minigame Manager - minigame prefab adding
    public void AddMiniGameSceneList(GameObject obj)
    {
        // The object's name becomes the minigame key, so it must match the minigameKey entry that
        // ActiveMiniGameScene and saved minigame data use; a second object with the same name
        // throws. Hiding it keeps it out of view until activated.
        MinigameBase minigame = obj.GetComponent<MinigameBase>();
        minigameSceneList.Add(obj.name, minigame);
        obj.SetActive(false);
        countLoadMinigame++;
    }

    public bool CheckingMiniGameLoad(string sceneName)
    {
        return minigameSceneList.ContainsKey(sceneName);
    }

    /// <summary>
    /// Sends the GoBack event key to HRManager instead of calling GoBack directly.
    /// </summary>
    public void OnClickGoBack()
    {
        HRManager.instance.PrevActionEvent(eventBackKey);
    }

    /// <summary>
    /// Removes the current scene from the top of the route and shows the one below without pushing
    /// it again. Example: route A, B, C with C on top becomes A, B and shows B. With a single
    /// entry, Peek finds an empty stack and throws.
    /// </summary>
    public void GoBack()
    {
        traceScene.Pop();

        ChangeChapterScene(traceScene.Peek(), true);
    }

    // 순환 
    protected void BtnGoBackUpdate()
    {
        // minigame
        if (currentMinigameScene != null && currentMinigameScene.gameObject.activeSelf)
        {
            // While a minigame object is showing, the back button stays hidden whatever chapter
            // scene is current.
            InGameUI.instance.SetActiveBtnBack(false);
            return;
        }

        // Otherwise the button is shown in every scene except the start scene, which
        // ChangeChapterPlace can move.
        if (currentScene != startChapterScene)
        {
            InGameUI.instance.SetActiveBtnBack(true);
            return;
        }
        else
        {
            InGameUI.instance.SetActiveBtnBack(false);
            return;
        }
    }

    void Update()
    {
        InGameProcessUpdate();
    }

    /// <summary>
    /// Pushes the name unless going back, hides every scene, shows the requested one and passes its
    /// camera settings to input. An unknown name throws from the dictionary.
    /// </summary>
    public void ChangeChapterScene(string scenename, bool IsGoBack = false)
    {
        if(IsGoBack == false)
        {
            traceScene.Push(scenename);
        }

        currentScene = chapterSceneList[scenename];
        foreach (ChapterScene chapter in chapterSceneList.Values)
        {
            chapter.gameObject.SetActive(false);
        }

        currentScene.gameObject.SetActive(true);
        Core.instance.input.InGameInputSet(currentScene.sceneCam, currentScene.camPivot, currentScene.camMoveType, currentScene.rotMax, currentScene.rotMin, currentScene.IsUpnDown);
    }

    /// <summary>
    /// Moves to a new place. The route restarts with only this scene and it becomes the start
    /// scene, so BtnGoBackUpdate hides the back button there.
    /// </summary>
    public void ChangeChapterPlace(string scenename)
    {
        traceScene.Clear();
        traceScene.Push(scenename);

        startChapterScene = chapterSceneList[scenename];
        currentScene = chapterSceneList[scenename];
        foreach (ChapterScene chapter in chapterSceneList.Values)
        {
            chapter.gameObject.SetActive(false);
        }
        currentScene.gameObject.SetActive(true);
         Core.instance.input.InGameInputSet(currentScene.sceneCam, currentScene.camPivot, currentScene.camMoveType, currentScene.rotMax, currentScene.rotMin, currentScene.IsUpnDown);
    }

    public void ActiveMiniGameScene(string scenename)
    {
        StartCoroutine(ActiveMiniGame(scenename));
    }

    /// <summary>
    /// Waits frame by frame until the minigame object has registered through AddMiniGameSceneList.
    /// It then hides all minigames and the chapter scene, shows the requested minigame, marks the
    /// save manager as in a minigame and locks picking and input.
    /// </summary>
    IEnumerator ActiveMiniGame(string scenename)
    {
        yield return new WaitUntil(() => CheckingMiniGameLoad(scenename));

        currentMinigameScene = minigameSceneList[scenename];
        foreach (MinigameBase mini in minigameSceneList.Values)
        {
            mini.gameObject.SetActive(false);
        }
        currentScene.gameObject.SetActive(false);
        InGameUI.instance.SetActiveBtnBackFromMinigame(true);

        currentMinigameScene.gameObject.SetActive(true);
        Core.instance.ASM.IsOnMini = true;

        Core.instance.input.InGamePickingSet(false);
        // The minigame camera gets zero rotation limits and the up-and-down flag off.
        Core.instance.input.InGameInputSet(currentMinigameScene.sceneCam, currentMinigameScene.camPivot, currentMinigameScene.camMoveType, 0.0f, 0.0f, false);
        Core.instance.input.inputEnable = false;
    }

    public void OnClickUnActiveMiniGameScene()
    {
        HRManager.instance.PrevActionEvent(eventMiniBackKey);
    }

    /// <summary>
    /// Reverses ActiveMiniGame. currentMinigameScene stays assigned but inactive, which is the
    /// state BtnGoBackUpdate checks, and the chapter scene's own camera settings and input are
    /// restored.
    /// </summary>
    public void UnActiveMiniGameScene()
    {
        InGameUI.instance.SetActiveBtnBackFromMinigame(false);
        currentMinigameScene.gameObject.SetActive(false);
        currentScene.gameObject.SetActive(true);
        Core.instance.ASM.IsOnMini = false;

        Core.instance.input.InGamePickingSet(true);
        Core.instance.input.InGameInputSet(currentScene.sceneCam, currentScene.camPivot, currentScene.camMoveType, currentScene.rotMax, currentScene.rotMin, currentScene.IsUpnDown);
        Core.instance.input.inputEnable = true;
    }

    public bool CheckingLeftTopWall()
    {
        return currentScene.CheckingLeftTopWall();
    }

    public bool CheckingRightDownWall()
    {
        return currentScene.CheckingRightDownWall();
    }

    /// <summary>
    /// Returns the origin when the current scene has no left-top wall assigned.
    /// </summary>
    public Vector3 GetLeftTopWall()
    {
        if(currentScene.LeftTopWall == null)
        {
            return Vector3.zero;
        }
        return currentScene.LeftTopWall.transform.position;
    }

    public Vector3 GetRightDownWall()
    {
        if (currentScene.RightDownWall == null)
        {
            return Vector3.zero;
        }
        return currentScene.RightDownWall.transform.position;
    }

    /// <summary>
    /// Advances at most one step per frame, driven from Update.
    /// </summary>
    protected void InGameProcessUpdate()
    {
        switch (GameProcess)
        {
            case InGameStep.Start:
                StartProcess();
                break;
            case InGameStep.PrevEvent:
                PrevEventProcess();
                // The opening coroutine is started and play moves to GameFlow in the same frame,
                // so normal play does not wait for the opening event to finish.
                GameProcess = InGameStep.GameFlow;
                break;
            case InGameStep.GameFlow:
                GameFlowProcess();
                break;
            case InGameStep.End:
                EndProcess();
                break;
        }
    }

    /// <summary>
    /// Does nothing until Core reports GameStartReady. After Init it waits until every requested
    /// minigame has registered. A new game then goes to the opening event, and a continued game
    /// restores save data, which chooses the next step itself.
    /// </summary>
    protected virtual void StartProcess()
    {
        if (Core.instance.GameStartReady)
        {
            if (!EngineReady)
            {
                Init();
            }
            if (EngineReady && countLoadMinigame >= minigameKey.Length)
            {
                if(!LoadSceneManager.instance.GameContinue)
                {
                    GameProcess = InGameStep.PrevEvent;
                }
                else
                {
                    SetLoadedGameData();
                    Debug.Log("Load!!!!");
                }
            }
        }
    }

    protected void PrevEventProcess()
    {
        StartCoroutine(PrevEventFlow());
    }

    protected virtual void GameFlowProcess()
    {
        BtnGoBackUpdate();
        if (chapterEnd)
        {
            GameProcess = InGameStep.End;
        }
    }

    protected void EndProcess()
    {
        Debug.Log("Complete Chapter");
        InGameUI.instance.OpenFunPage();
    }

    public void CompleteChapter()
    {
        chapterEnd = true;
    }

    /// <summary>
    /// prevEventEnd is set once PrevEvent has sent the key and waited one frame, not when the
    /// event's own actions end.
    /// </summary>
    IEnumerator PrevEventFlow()
    {
        if(prevEventKey != string.Empty)
        {
            yield return StartCoroutine(PrevEvent(prevEventKey));
        }

        prevEventEnd = true;

        yield return null;
    }

    IEnumerator PrevEvent(string key)
    {
        HRManager.instance.PrevActionEvent(key);
        yield return null;
    }

    #region CameraMoveToPlayer -- In, Out
    public void CameraIn()
    {
        StartCoroutine(RoutineCameraIn());
    }

    /// <summary>
    /// Runs the background fade and the camera zoom in parallel. Each reports through its callback,
    /// and multi-action progress is released only after both have.
    /// </summary>
    IEnumerator RoutineCameraIn()
    {
        //  camera
        bool orthographic = Core.instance.input.GameCam.orthographic;

        bool cam = false;
        bool bg = false;
        StartCoroutine(InGameUI.instance.background.FadeInWithChangeCam((bool x) => bg = x));

        if(orthographic)
        {
            StartCoroutine(UpdateOrthographic((bool x) => cam = x, true));
        }
        else
        {
            StartCoroutine(UpdatePerspective((bool x) => cam = x, true));
        }
        yield return new WaitUntil(() => (cam && bg == true));
        HRManager.instance.MakeMultiactionProgressable();
    }

    public void CameraOut()
    {
        StartCoroutine(RoutineCameraOut());
    }

    IEnumerator RoutineCameraOut()
    {
        bool orthographic = Core.instance.input.GameCam.orthographic;

        bool cam = false;
        bool bg = false;
        StartCoroutine(InGameUI.instance.background.FadeOutWithChangeCam((bool x) => bg = x));
        if (orthographic)
        {
            StartCoroutine(UpdateOrthographic((bool x) => cam = x, false));
        }
        else
        {
            StartCoroutine(UpdatePerspective((bool x) => cam = x, false));
        }
        yield return new WaitUntil(() => (cam && bg == true));
        HRManager.instance.MakeMultiactionProgressable();
    }

    /// <summary>
    /// Tweens orthographic size by offsetOrthographic over changingTime seconds. Example: zooming
    /// in from size 5 heads for 4.9, with t rising by deltaTime/0.4 per frame, about 24 frames at
    /// 60 fps. Lerp clamps t at 1, so the exact end value is reached and the loop stops. The size
    /// is then set back to the value read at the start and the callback reports done.
    /// </summary>
    IEnumerator UpdateOrthographic(System.Action<bool> callback, bool isZoomin)
    {
        float time = 0.0f;
        float oriFov = Core.instance.input.GameCam.orthographicSize;
        float endFov = oriFov - offsetOrthographic;
        float startFov= oriFov;

        if (isZoomin == false)
        {
            startFov = endFov;
            endFov = oriFov;
        }

        float curFov = Mathf.Lerp(startFov, endFov, time);

        while (Mathf.Approximately(Core.instance.input.GameCam.orthographicSize, endFov) != true)
        {
            time += (Time.deltaTime / changingTime);
            curFov = Mathf.Lerp(startFov, endFov, time);
            Core.instance.input.GameCam.orthographicSize = curFov;

            yield return null;
        }

        Core.instance.input.GameCam.orthographicSize = oriFov;
        callback(true);
    }

    /// <summary>
    /// Same tween for perspective cameras, moving the field of view by offsetPerspective degrees
    /// and then restoring the starting value.
    /// </summary>
    IEnumerator UpdatePerspective(System.Action<bool> callback, bool isZoomin)
    {
        float time = 0.0f;
        float oriFov = Core.instance.input.GameCam.fieldOfView;
        float endFov = oriFov - offsetPerspective;
        float startFov = oriFov;

        if (isZoomin == false)
        {
            startFov = endFov;
            endFov = oriFov;
        }

        float curFov = Mathf.Lerp(startFov, endFov, time);

        while (Mathf.Approximately(Core.instance.input.GameCam.fieldOfView, endFov) != true)
        {
            time += (Time.deltaTime / changingTime);
            curFov = Mathf.Lerp(startFov, endFov, time);
            Core.instance.input.GameCam.fieldOfView = curFov;

            yield return null;
        }

        Core.instance.input.GameCam.fieldOfView = oriFov;
        callback(true);
    }
    #endregion

    /// <summary>
    /// Restores saved progress over the freshly initialised scenes. Without a save manager or saved
    /// data, the game starts as new through PrevEvent; otherwise it goes straight to GameFlow and
    /// skips the opening event.
    /// </summary>
    protected void SetLoadedGameData()
    {
        if(ASM == null || ASM.Data.IsExistData == false)
        {
            GameProcess = InGameStep.PrevEvent;
            return;
        }

        // save data is exist
        if (ASM.Data.IsExistData == true)
        {
            // Merges every scene's targets into one table so saved object names are found whatever
            // scene holds them; for a name in several scenes only the first met is kept.
            Dictionary<string, ChapterScene.TargetList> totalTargetData = new Dictionary<string, ChapterScene.TargetList>();
            foreach (KeyValuePair<string, ChapterScene> chapter in chapterSceneList)
            {
                foreach (KeyValuePair<string, ChapterScene.TargetList> TargetList in chapter.Value.targetObjectsList)
                {
                    if (!totalTargetData.ContainsKey(TargetList.Key))
                    {
                        totalTargetData.Add(TargetList.Key, TargetList.Value);
                    }
                }
            }

            GameObject tempObj = null;

            // active
            foreach (KeyValuePair<string, bool> obj in ASM.Data.objActiveData)
            {
                // Empty keys are skipped; any other key missing from the merged table throws.
                if (obj.Key == string.Empty)
                    continue;

                // active for gameObject
                tempObj = totalTargetData[obj.Key].Target;
                tempObj.SetActive(obj.Value);

                // active for subTarget
                tempObj = totalTargetData[obj.Key].SubTarget;
                if (tempObj != null)
                    tempObj.SetActive(obj.Value);
            }

            //  move
            for (int i = 0; i < ASM.Data.objMoveData.Count;  i++)
            {
                if (ASM.Data.objMoveData[i] == string.Empty)
                    continue;

                // move for gameObject
                tempObj = totalTargetData[ASM.Data.objMoveData[i]].Target;
                // Moved objects are not animated again. ActionDone is called on their
                // ActionObject, which must be present on the target and on any sub-target.
                tempObj.GetComponent<ActionObject>().ActionDone();

                // move for sub object
                tempObj = totalTargetData[ASM.Data.objMoveData[i]].SubTarget;
                if (tempObj != null)
                {
                    tempObj.GetComponent<ActionObject>().ActionDone();
                }
            }

            //  ZoomIn
            foreach (KeyValuePair<string, bool> obj in ASM.Data.zoomInData)
            {
                // Saved keys are scene floorKeys; each restores whether that scene can be
                // approached.
                if (obj.Key != string.Empty)
                    chapterSceneList[obj.Key].isApproachable = obj.Value;
            }

            //  MinigameSet
            foreach (KeyValuePair<string, bool> mini in ASM.Data.minigameData)
            {
                if (mini.Key != string.Empty)
                    minigameSceneList[mini.Key].IsDone = mini.Value;
            }

            // Item Set
            foreach (string item in ASM.Data.itemData)
            {
                if (item != string.Empty)
                    HRManager.instance.GetItemNoCommand(item);
            }

            // Scene Set
            if (ASM.Data.currentScene != string.Empty)
            {
                currentScene = chapterSceneList[ASM.Data.currentScene];
            }

            if (ASM.Data.startScene != string.Empty)
            {
                startChapterScene = chapterSceneList[ASM.Data.startScene];
            }

            // Route Set
            if (ASM.Data.routeData.Count > 0)
            {
                // A saved route replaces the current one; with an empty saved route, the route
                // started by Init stays.
                traceScene.Clear();
                traceScene = ASM.Data.routeData;
            }

            // BGM Set
            AudioClip bgm;
            // Music plays only if Core.instance.SRM resolves the saved name to a clip.
            if (ASM.Data.BGM != string.Empty && Core.instance.SRM.GetAudioData(ASM.Data.BGM, out bgm) == true)
            {
                SoundManager.instance.PlayGameBGM(bgm);
            }

            // Basic - must be same format as chapter Init function
            Core.instance.input.InGameInputSet(true);
            Core.instance.input.InGamePickingSet(true);
            // Same show-one-scene sequence as ChangeChapterScene, without touching the route.
            foreach (ChapterScene chapter in chapterSceneList.Values)
            {
                chapter.gameObject.SetActive(false);
            }
            currentScene.gameObject.SetActive(true);
            Core.instance.input.InGameInputSet(currentScene.sceneCam, currentScene.camPivot, currentScene.camMoveType, currentScene.rotMax, currentScene.rotMin, currentScene.IsUpnDown);

            // boolean initialize
            InGameUI.instance.background.FadeOutBackground(false);
        }

        GameProcess = InGameStep.GameFlow;
    }
}
