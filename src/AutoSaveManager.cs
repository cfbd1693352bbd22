using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds live progress in Data and writes it to persistentDataPath + "/autoSaveData.json"; only the
/// first instance to Awake is stored in instance, a later copy keeps running but is never
/// referenced.
/// </summary>
public class AutoSaveManager : MonoBehaviour
{
    //오토세이브매니저는 게임 도중 실시간으로 세이브 해줌

    public static AutoSaveManager instance = null;
    
    [System.Serializable]
    public class AutoSaveData
    {
        public bool IsExistData;
        /// <summary>
        /// Dictionaries and Stack are not serialized by JsonUtility, so the file goes through
        /// AutoSaveJsonData arrays instead of this class.
        /// </summary>
        public int currentChapter = -1; // 게임 시작 전에 챕터를 정하기 때문에 -1로 만든 다음에 만들어야함
        public string currentScene = string.Empty; //스타트에서 2번째 줄 Mini.AMM.Current.CurrentScene 값을 사용
        public string startScene = string.Empty; //스타트에서 3번째 줄 Mini.AMM.Current.CurrentScene 값을 사용
        public Dictionary<string, bool> objActiveData; //key : 오브젝트 이름, value : SetActive 값
        public List<string> objMoveData; //onclick한 애들 모음, 자연스러운 이동임 ㅎㅎ 0이든 뭐든 무조건 true
        public Dictionary<string, bool> zoomInData; //key : Zoom이름, value : 그 이미지 떳나? true / false
        public Dictionary<string, bool> minigameData; //key : MiniGame이름, Value : 성공했나? 딱 2개 Value만
        //BGM,SFX는 명시되어 있으니까 세이브에서 건드리지ㅣ마
        public List<string> itemData; //아이템 : objActiveData에 있지만 인벤에 들어간건지 까먹음 ㅠㅠ. 저장. objActiveData와 중복이어도 상관없다
        /// <summary>
        /// Stack enumerates top first, so SaveGameData writes it in reverse and LoadData pushes in
        /// file order, which restores the same top.
        /// </summary>
        public Stack<string> routeData; //traceScene을 Scene 순으로 저장
        public string BGM = string.Empty; //BGM, 띵 칠떄마다 체크하기
    }

    public bool IsOnAutoSave;
    public bool IsOnMini;
    /// <summary>
    /// Init sets this to false, so after loading nothing is written until a ChangeData method marks
    /// a change.
    /// </summary>
    public bool IsDataChange = true; //데이터가 변화 했나? 초기값 true (시작하자마자 세이브 하게)
    public bool ResetTimer;

    string gameDataPath = "/autoSaveData.json";

    public AutoSaveData Data;

    bool saving;
    bool IsPaused;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            saving = false;
        }
    }

    /// <summary>
    /// The saving flag keeps a second call from starting a parallel save loop; it is never cleared,
    /// so the loop runs for the object's lifetime.
    /// </summary>
    public void StartAutoSave()
    {
        if (saving) return;

        StartCoroutine(AutoSave());
    }

    /// <summary>
    /// Checks every 10 seconds and writes only when the data changed, no minigame is open, input
    /// and picking are enabled and the engine is ready.
    /// </summary>
    IEnumerator AutoSave()
    {
        saving = true;
        while (true)
        {
            yield return new WaitForSeconds(10f);
            // Waits here rather than failing, because the chapter engine and HRManager may not
            // exist yet right after boot.
            yield return new WaitUntil(() => ChapterEngine.instance != null);
            yield return new WaitUntil(() => HRManager.instance != null);
            // continue skips to the next 10 second wait, so a refused check delays the save by a
            // full interval.
            if (!HRManager.instance.CheckingAbletoSave()) continue;
            if (!IsOnMini && IsDataChange && Core.instance.input.inputEnable && Core.instance.input.pickingEnable && ChapterEngine.instance.EngineReady)
            {
                Data.IsExistData = true;
                SaveGameData();
            }
        }
    }

    //게임시작시 실행 - 안에 챕터별 실행되는 코드A_Sequence들은 데이터가 있으면 로드로 바꿈
    public void Init(int chapter = -1, string scene = "")
    {
        // Replaces Data with fresh empty collections, dropping any in-memory progress; callers
        // that want the file must load after this.
        Data = new AutoSaveData();
        Data.IsExistData = false; //첫실행이면 IsExistData false
        
        Data.currentChapter = chapter;
        Data.currentScene = scene;
        Data.startScene = string.Empty;
        Data.objActiveData = new Dictionary<string, bool>();
        Data.objMoveData = new List<string>();
        Data.zoomInData = new Dictionary<string, bool>();
        Data.minigameData = new Dictionary<string, bool>();
        Data.itemData = new List<string>();
        Data.routeData = new Stack<string>();
        Data.BGM = string.Empty;

        // Cleared so a freshly reset or loaded state does not trigger an immediate autosave.
        IsDataChange = false;
        ResetTimer = false;
        IsOnMini = false;
    }

    public void LoadGameData()
    {
        // Resets first so that when no file exists Data is an empty state with chapter -1 and
        // IsExistData false.
        Init(-1, string.Empty);
        LoadData();
    }

    //게임 시작시 딱 1번 실행 - 있으면 로드, 없으면 새롭게 생성
    void LoadData()
    {
        string SAVE_DATA_PATH = Application.persistentDataPath + gameDataPath;

        if (File.Exists(SAVE_DATA_PATH))
        {
            string fileData = File.ReadAllText(SAVE_DATA_PATH);
            // Counts and flags are stored as strings, hence the Convert calls; a malformed value
            // throws here.
            AutoSaveJsonData saveData = JsonUtility.FromJson<AutoSaveJsonData>(fileData);
            Data.currentChapter = System.Convert.ToInt32(saveData.currentChapter);
            Data.IsExistData = System.Convert.ToBoolean(saveData.IsExistData);
            Data.currentScene = saveData.currentScene;
            Data.startScene = saveData.startScene;

            //Null 되는 부분
            Data.objActiveData = new Dictionary<string, bool>();
            for (int i = 0; i < saveData.objActiveData.Length; i++)
            {
                // Entries with an empty key are skipped; a duplicate key in the file would make
                // Add throw.
                if(saveData.objActiveData[i].key != string.Empty)
                    Data.objActiveData.Add(saveData.objActiveData[i].key, System.Convert.ToBoolean(saveData.objActiveData[i].value));
            }

            //Null 되는 부분
            Data.objMoveData = new List<string>();
            for (int i = 0; i < saveData.objMoveData.Length; i++)
            {
                if (saveData.objMoveData[i].value != string.Empty)
                    Data.objMoveData.Add(saveData.objMoveData[i].value);
            }

            //Null 되는 부분
            Data.zoomInData = new Dictionary<string, bool>();
            for (int i = 0; i < saveData.zoomInData.Length; i++)
            {
                if (saveData.zoomInData[i].key != string.Empty)
                    Data.zoomInData.Add(saveData.zoomInData[i].key, System.Convert.ToBoolean(saveData.zoomInData[i].value));
            }

            //Null 되는 부분
            Data.minigameData = new Dictionary<string, bool>();
            for (int i = 0; i < saveData.minigameData.Length; i++)
            {
                if (saveData.minigameData[i].key != string.Empty)
                    Data.minigameData.Add(saveData.minigameData[i].key, System.Convert.ToBoolean(saveData.minigameData[i].value));
            }

            //Null 되는 부분, 0번째는 1로 세이브함
            Data.itemData = new List<string>();
            for (int i = 0; i < saveData.itemData.Length; i++)
            {
                if (saveData.itemData[i].value != string.Empty)
                    Data.itemData.Add(saveData.itemData[i].value);
            }

            //뒤집어 줘야함
            Data.routeData = new Stack<string>();
            // Pushing in file order puts the last array element on top, matching the order
            // SaveGameData wrote.
            for (int i = 0; i < saveData.routeData.Length; i++)
            {
                if (saveData.routeData[i].value != string.Empty)
                    Data.routeData.Push(saveData.routeData[i].value);
            }

            Data.BGM = saveData.bgm;
        }
    }

    //게임 종료후 다음씬으로 넘어갈때 실행 - 안에 챕터별 실행되는 코드A_Sequence들 수정“필요”, 로드하여 최신화된 데이터를 갱신하는 함수
    public void SaveGameData()
    {
        Data.IsExistData = true;
        AutoSaveJsonData save = new AutoSaveJsonData();

        //변경 함수
        save.currentChapter = Data.currentChapter.ToString();
        save.IsExistData = Data.IsExistData.ToString();
        save.currentScene = Data.currentScene;
        save.startScene = Data.startScene;

        int count = 0;

        // Arrays are sized to the full count, so any skipped empty entry leaves a trailing null
        // slot in the array.
        save.objActiveData = new DictionaryForJson[Data.objActiveData.Count];
        foreach (KeyValuePair<string, bool> pair in Data.objActiveData)
        {
            if (pair.Key == string.Empty) continue;
            save.objActiveData[count] = new DictionaryForJson(pair.Key, pair.Value.ToString());
            count++;
        }

        count = 0;
        save.objMoveData = new ListForJson[Data.objMoveData.Count];
        foreach (string element in Data.objMoveData)
        {
            if (element == string.Empty) continue;
            save.objMoveData[count] = new ListForJson(element);
            count++;
        }

        count = 0;
        save.zoomInData = new DictionaryForJson[Data.zoomInData.Count];
        foreach (KeyValuePair<string, bool> pair in Data.zoomInData)
        {
            if (pair.Key == string.Empty) continue;
            save.zoomInData[count] = new DictionaryForJson(pair.Key, pair.Value.ToString());
            count++;
        }

        count = 0;
        save.minigameData = new DictionaryForJson[Data.minigameData.Count];
        foreach (KeyValuePair<string, bool> pair in Data.minigameData)
        {
            if (pair.Key == string.Empty) continue;
            save.minigameData[count] = new DictionaryForJson(pair.Key, pair.Value.ToString());
            count++;
        }

        count = 0;
        save.itemData = new ListForJson[Data.itemData.Count];
        foreach (string element in Data.itemData)
        {
            if (element == string.Empty) continue;
            save.itemData[count] = new ListForJson(element);
            count++;
        }

        // Fills from the end because enumeration starts at the top; a stack A,B,C with C on top
        // becomes [A,B,C].
        count = Data.routeData.Count - 1;
        save.routeData = new ListForJson[Data.routeData.Count];
        foreach (string element in Data.routeData)
        {
            if (element == string.Empty) continue;
            save.routeData[count] = new ListForJson(element);
            count--;
        }

        save.bgm = Data.BGM.ToString();

        string saveJsonData = JsonUtility.ToJson(save, true);
        string saveDataPath = Application.persistentDataPath + gameDataPath;
        // Overwrites the whole file each time; IsDataChange is cleared only after the write
        // succeeds.
        File.WriteAllText(saveDataPath, saveJsonData);
        IsDataChange = false;
    }

    public void ChangeDataScene()
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        // Scene names come from the GameObject names, so renaming a scene object changes what is
        // restored.
        Data.currentScene = ChapterEngine.instance.currentScene.gameObject.name;
        Data.startScene = ChapterEngine.instance.startChapterScene.gameObject.name;
        IsDataChange = true;
    }

    public void ChangeDataChapter()
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        Data.currentChapter = Core.instance.user.CurrentChapterClear;
        IsDataChange = true;
    }

    //넘어가기 전에 실행, Data.이걸 바꿔줌
    public void ChangeDataRoute()
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        // Stores the engine's own Stack reference, so later changes to traceScene show up here
        // without another call.
        Data.routeData = ChapterEngine.instance.traceScene;
        IsDataChange = true;
    }
    
    //Click 삭제 했음 ㅇㅇ
    public void ChangeDataObjectAcive(string _key, bool _value)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        if (Data.objActiveData.ContainsKey(_key))
        {
            // Returns before setting IsDataChange, so writing an unchanged value does not trigger
            // a save.
            if (Data.objActiveData[_key] == _value) return;

            Data.objActiveData[_key] = _value;
        }
        else
        {
            Data.objActiveData.Add(_key, _value);
        }
        IsDataChange = true;
    }

    public void ChangeDataObjectMove(string _key, bool _value = true)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        // IsDataChange is set even when the key is already present, unlike the dictionary setters.
        // A reverse move (_value false) drops the key, so the object reloads where it started.
        if (_value == false)
        {
            Data.objMoveData.Remove(_key);
        }
        else if (Data.objMoveData.Contains(_key) == false)
        {
            Data.objMoveData.Add(_key);
        }

        IsDataChange = true;
    }

    public void ChangeDataItem(string _value, bool set)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        if (set)
        {
            // Adding a present item or removing an absent one only logs an error and leaves the
            // list and change flag untouched.
            if (Data.itemData.Contains(_value))
            {
                Debug.LogError("Overlap" + _value + "Item");
                return;
            }
            else
            {
                Data.itemData.Add(_value);
            }
        }
        else
        {
            if (Data.itemData.Contains(_value) == false)
            {
                Debug.LogError("No " + _value + "Item In Inventory");
                return;
            }

            Data.itemData.Remove(_value);
        }
        IsDataChange = true;
    }

    public void ChangeDataZoomIn(string _key, bool _value)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        if (Data.zoomInData.ContainsKey(_key))
        {
            if (Data.zoomInData[_key] == _value) return;

            Data.zoomInData[_key] = _value;
        }
        else
        {
            Data.zoomInData.Add(_key, _value);
        }

        IsDataChange = true;
    }

    public void ChangeDataMiniGame(string _key, bool _value)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        if (Data.minigameData.ContainsKey(_key))
        {
            if (Data.minigameData[_key] == _value) return;

            Data.minigameData[_key] = _value;
        }
        else
        {
            Data.minigameData.Add(_key, _value);
        }

        IsDataChange = true;
    }

    public void ChangeDataBGM(string target)
    {
        //만약 자동저장을 안 할 경우 씬 값을 바꾸지 않는다.
        if (IsOnAutoSave == false) return;

        Data.BGM = target;
        IsDataChange = true;
    }

    public void OnAutoSave(bool value)
    {
        IsOnAutoSave = value;
    }

    /// <summary>
    /// Resets to the given chapter and writes the file at once, overwriting any earlier save.
    /// </summary>
    public void CreateNewData(int chapter)
    {
        Init(chapter);
        SaveGameData();
    }

    //타이머 초기화
    public void SaveManually()
    {
        if (IsOnAutoSave == false) return;
        ResetTimer = true;
    }

    /// <summary>
    /// Mobile apps may be killed while paused without reaching OnApplicationQuit, so pausing is a
    /// save point too.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            IsPaused = true;
            SaveGame();
        }
        else
        {
            if (IsPaused)
            {
                IsPaused = false;
            }
        }
    }

    //어플 받아들일 때, 앱 꺼질 때(뒤로가기 버튼 포함) 실행
    private void OnApplicationQuit()
    {
        SaveGame();
        Debug.Log("저장 완료! , 종료!");
    }

    /// <summary>
    /// Same conditions as the timed save minus the input checks; HRManager.instance and
    /// ChapterEngine.instance must already exist here.
    /// </summary>
    private void SaveGame()
    {
        if (HRManager.instance.CheckingAbletoSave() && !IsOnMini && IsDataChange && ChapterEngine.instance.EngineReady)
        {
            Data.IsExistData = true;
            SaveGameData();
        }
        else
        {
            Debug.Log("저장하기에는 지금 게임 진행 상태가 버그를 일으킬 수 있어서 저장 안했음ㅋ");
        }
    }
}
