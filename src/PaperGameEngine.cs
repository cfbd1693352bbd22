/*
 * Runs a timed paper-search chapter on top of ChapterEngine. When the core and engine are ready, a
 * new game draws QuestCount[i] random quest sets from each difficulty level, activates only those
 * and suspends autosave. A previously recorded failure also switches the opening event to
 * EventKey_afterFail. PlayGame starts a countdown derived from a score, Count raises paperCount,
 * and GameFlowProcess ends the game with success once paperCount reaches totalCount. If the timer
 * reaches zero first, it ends the game with failure. Success clears the inventory, records the
 * result, restores autosave and plays the success event, while failure records the result and
 * reloads chapter 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class PaperGameEngine : ChapterEngine
{
    [Header("PaperGameEngine")]

    public List<QuestSet> QuestObjects;
    public int[] QuestCount;

    [SerializeField]
    private QuestSet[] QuestLevel_0;
    [SerializeField]
    private QuestSet[] QuestLevel_1;
    [SerializeField]
    private QuestSet[] QuestLevel_2;

    public GameObject canvasUI;
    public bool IsPaperGameDone;
    public int paperCount;
    public int totalCount;
    public string EventKey_afterFail;
    public string EventKey_afterSuccess;
    bool NeedToSave = false;

    [Header("UI")]
    public Text textLimitTime;
    public Text textPaperCount;
    public bool HasRecord = false;
    public bool IsSuccess = false;
    public float limitTime = 2.03542f;


    void EmergentTestCode()
    {
        List<QuestSet> levelSets = new List<QuestSet>();

        for (int i = 0; i < QuestCount.Length; i++)
        {
            levelSets = GetQuestSetWithLevel(i).ToList();


            for (int j = 0; j < levelSets.Count; j++)
            {
                for (int k = 0; k < levelSets[j].questObjects.Length; k++)
                {
                    levelSets[j].questObjects[k].SetActive(true);
                }
            }

        }

    }

    public static PaperGameEngine paperInstance = null;

    [Serializable]
    public struct QuestSet
    {
        public GameObject[] questObjects;
    }

    SaveDataManager SDM
    {
        get
        {
            return Core.instance.SDM;
        }
    }

    private void Awake()
    {
        // The static instances are set only when empty, so an earlier engine stays registered.
        if (ChapterEngine.instance == null)
        {
            ChapterEngine.instance = this;
        }

        if (paperInstance == null)
        {
            paperInstance = this;
        }

        // RecordResult is read as a string and parsed with Convert.ToBoolean, which accepts "True"
        // or "False" in any case.
        if (PlayerPrefs.HasKey("RecordResult"))
        {
            HasRecord = true;
            IsSuccess = Convert.ToBoolean(PlayerPrefs.GetString("RecordResult"));
        }
    }

    private void Update()
    {
        InGameProcessUpdate();
    }

    protected override void StartProcess()
    {
        if (Core.instance.GameStartReady)
        {
            if (!this.EngineReady)
            {
                Init();
            }

            if (EngineReady && countLoadMinigame >= minigameKey.Length)
            {
                if (!LoadSceneManager.instance.GameContinue)
                {
                    GameProcess = InGameStep.PrevEvent;

                    // Only a recorded failure changes the opening event. A recorded success keeps
                    // the default prevEventKey.
                    if (HasRecord && !IsSuccess)
                    {
                        prevEventKey = EventKey_afterFail;
                    }

                    InitalizeQuest();

                    // The autosave state is remembered so EndGame can turn it back on after a
                    // success. After a failure it stays off.
                    if (ASM.IsOnAutoSave)
                    {
                        ASM.OnAutoSave(false);
                        NeedToSave = true;
                    }
                }
                else
                {
                    // A continued game restores its saved state instead of drawing new quest sets.
                    this.SetLoadedGameData();
                }
            }
        }
    }

    void InitalizeQuest()
    {
        QuestObjects = new List<QuestSet>();

        int remaining = 0;
        List<QuestSet> levelSets = new List<QuestSet>();

        for (int i = 0; i < QuestCount.Length; i++)
        {
            remaining = QuestCount[i];
            levelSets = GetQuestSetWithLevel(i).ToList();
            Debug.LogError(remaining);

            // Removing each picked set from levelSets keeps draws distinct; QuestCount[i] must not
            // exceed the level's set count or Range(0, 0) yields 0 and levelSets[0] throws.
            while (remaining > 0)
            {
                int index = UnityEngine.Random.Range(0, levelSets.Count);
                QuestObjects.Add(levelSets[index]);
                levelSets.Remove(levelSets[index]);

                remaining--;
            }
        }

        for (int i = 0; i < QuestCount.Length; i++)
        {
            // Every set of each level is visited: the drawn ones are activated and all others
            // deactivated, so no set left over from the scene stays visible.
            levelSets = GetQuestSetWithLevel(i).ToList();

            for (int j = 0; j < levelSets.Count; j++)
            {
                if (QuestObjects.Contains(levelSets[j]))
                {
                    for (int k = 0; k < levelSets[j].questObjects.Length; k++)
                    {
                        levelSets[j].questObjects[k].SetActive(true);
                    }
                }
                else
                {
                    for (int k = 0; k < levelSets[j].questObjects.Length; k++)
                    {
                        levelSets[j].questObjects[k].SetActive(false);
                    }
                }
            }
        }

        totalCount = 0;

        for (int i = 0; i < QuestCount.Length; i++)
        {
            totalCount += QuestCount[i];
        }

        totalCount = 10;
        Debug.Log(QuestObjects.Count);
    }

    QuestSet[] GetQuestSetWithLevel(int level)
    {
        // Only levels 0 to 2 exist, so QuestCount may hold at most three entries. Any other level
        // returns null.
        switch (level)
        {
            case 0:
                return QuestLevel_0;
            case 1:
                return QuestLevel_1;
            case 2:
                return QuestLevel_2;
            default:
                break;
        }

        return null;
    }

    protected override void GameFlowProcess()
    {
        BtnGoBackUpdate();
        DisplayUI();

        // This check runs every frame, and EndGame's own guards make the repeats harmless.
        if (paperCount == totalCount)
        {
            EndGame(true);
        }

        if (chapterEnd)
        {
            GameProcess = InGameStep.End;
        }
    }

    public void PlayGame(int Score)
    {
        canvasUI.SetActive(true);

        SetLimitTime(Score);

        // Started by name so StopCoroutine("Timer") in EndGame can stop it. The string form stops
        // only coroutines started this way.
        StartCoroutine("Timer");
    }

    /// <summary>
    /// IsPaperGameDone guards against repeated calls. The timer stops at the first call, and a
    /// success waits until the playing multi-action is over (GameFlowProcess calls again each frame).
    /// </summary>
    public void EndGame(bool IsSuccess)
    {
        if (IsPaperGameDone)
        {
            return;
        }

        StopCoroutine("Timer");

        if (IsSuccess && HRManager.instance.CheckingMultiActionPlay())
        {
            return;
        }

        // Zeroing the limit makes the display read 00:00.000 once the game ends.
        limitTime = 0;
        IsPaperGameDone = true;

        if (IsSuccess)
        {
            // The inventory is cleared before the success event runs.
            Core.instance.user.GetInventoryManager().ClearInventory();

            Debug.Log("Succed Papaer Serach");
            canvasUI.SetActive(false);
            SDM.RecordChapter4Result(true);

            if (NeedToSave == true)
            {
                ASM.OnAutoSave(true);
                Debug.Log("Succed Papaer SerachSave");
            }

            HRManager.instance.PrevActionEvent(EventKey_afterSuccess);
        }
        else
        {
            SDM.RecordChapter4Result(false);

            (LoadSceneManager.instance).LoadChapter4Again();
        }
    }

    public void Count()
    {
        paperCount++;
    }

    void DisplayUI()
    {
        DisplayPaperCount();
        DisplayTime();
    }

    public void SetLimitTime(int score)
    {
        // The score is treated as milliseconds, so 45000 gives 45 seconds.
        limitTime = (float)(score) * 0.001f;
    }

    void DisplayPaperCount()
    {
        textPaperCount.text = string.Format("{0} / {1}", paperCount, totalCount);
    }

    void DisplayTime()
    {
        // limitTime 75.5 gives 75500 ms, so Min is 1 and MilliSec is 15500. The custom format
        // prints 15500 as "15.500", so the display reads "01:15.500".
        int milliseconds = (int)(limitTime * 1000);
        int Min = milliseconds / 60000;
        int MilliSec = milliseconds % 60000;

        textLimitTime.text = string.Format("{0:00}:{1:0#'.'###}", Min, MilliSec);
    }

    IEnumerator Timer()
    {
        while (limitTime > 0)
        {
            limitTime -= Time.deltaTime;
            // Clamping at zero lets the loop end exactly at 0 rather than on a negative value.
            limitTime = Mathf.Clamp(limitTime, 0, float.PositiveInfinity);
            yield return new WaitForEndOfFrame();
        }

        // Reached only when the countdown runs out, because a successful EndGame stops this
        // coroutine first.
        EndGame(false);
    }
}
