/*
 * Runs a four-level swipe minigame as a state machine that Update steps once per frame. Awake
 * builds one arrow per direction, keyed by the direction's name. Each level turns its
 * comma-separated command string into a queue and shows one arrow at a time. The player must match
 * each arrow with a long enough swipe before that arrow's time limit runs out. Clearing the queue
 * plays the knife action, advances currentLevel and cross-fades the pumpkin images. A wrong swipe
 * or a timeout shows the fail popup, and its timed hide sends the machine back to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Pumpkin : MinigameBase
{
    [Header("Pumpkin")]
    public int currentLevel;
    /// <summary>
    /// Minimum swipe length in screen pixels; shorter swipes are ignored and count as neither
    /// success nor failure.
    /// </summary>
    public static float minDistance = 100;

    private enum InGameStep {
        Init,
        Ready,
        PrevLevel,
        LevelFlow,
        LevelEnd,
        End,
        Fail
    }
    /// <summary>
    /// Starts at Init, the enum's default value, so the first Update runs InitProcess. Fail has no
    /// case in ProcessUpdate, so the game idles there until UnPopupFailEffect sets Init.
    /// </summary>
    private InGameStep GameProcess;
    public enum Direction  
    {                       
        Up,                
        RightUp,
        Right,
        RightDown,
        Down,
        LeftDown,
        Left,
        LeftUp
    }
    
    [System.Serializable]
    public struct LevelInfo {
        public string command;
        public float limitTime;
    }
    /// <summary>
    /// Indexed by currentLevel 0 to 3. Command entries must match Direction names exactly, such as
    /// "Up,RightDown,Left", because they are used as keys into Arrows.
    /// </summary>
    public LevelInfo[] levelInfo = new LevelInfo[4];
    private string currentCommand;

    /// <summary>
    /// Remaining commands of the current level; currentCommand holds the one whose arrow is shown.
    /// </summary>
    private Queue<string> levelCommand = new Queue<string>();

    [Space]
    public GameObject prefabsPumpkinArrow;
    public Transform parentArrows;
    private const int directionCount = 8;
    private Dictionary<string, PumpkinArrow> Arrows;

    public GameObject UIBtnStart;
    public GameObject UISuccess;
    public GameObject UIFail;

    [Space]
    public PumpkinKnife pumpkinKnife;
    [Space]
    public SpriteRenderer[] ImgPumpkin = new SpriteRenderer[5];

    /// <summary>
    /// Screen positions of the press and release that make up one swipe.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private void Awake() {
        InitArrow();
    }
    protected void Update()
    {
        //input
        ProcessUpdate();
    }
    private void ProcessUpdate() {
        switch(GameProcess) {
            case InGameStep.Init:
                InitProcess();
                break;
            case InGameStep.Ready:
                ReadyProcess();
                break;

            case InGameStep.PrevLevel:
                PrevLevelProcess();
                break;

            //레벨이 있을때
            //플로우 처리
            case InGameStep.LevelFlow:
                
                LevelFlowProcess();
                break;

            //레벨을 끝냈을때
            case InGameStep.LevelEnd:
                LevelEndProcess();
                
                break;
            case InGameStep.End:
                EndProcess();
                break;
        }
    }
    


    private void InitProcess() {
        // Ready is set first so that InitProcess runs only once per reset.
        GameProcess = InGameStep.Ready;
        // A restart after a failed level fades that level's image out before level 0's comes in.
        if (currentLevel > 0)
        {
            StartCoroutine(ChangeColor(currentLevel, 0));
        }
        currentLevel = 0;
        RenderingPumpkin();
        pumpkinKnife.gameObject.SetActive(false);
        UIBtnStart.SetActive(true);
        SetBackBtnActive(true);
        //전부 비활성화
        foreach(var pumpkinArrow in Arrows) {
            pumpkinArrow.Value.gameObject.SetActive(false);
        }
        
        
    }
    private void ReadyProcess() {
        ReadyHandleInput();
    }
    private void PrevLevelProcess() {
        SetLevel();
        // The first command of the level is taken here; OnClickEnd dequeues the rest one by one.
        currentCommand = levelCommand.Dequeue();
        Arrows[currentCommand].SetActive(true);
        GameProcess = InGameStep.LevelFlow;
    }
    private void LevelFlowProcess() {
        // The timeout is checked before input each frame, so an arrow whose limit runs out fails
        // the level.
        if(!Arrows[currentCommand].CheckingOnTime()) {
            PopupEffect(false);
            Debug.Log("여기다.");
            GameProcess = InGameStep.Fail;
            PlayGameEFX("CH2_CarvingPumpkin_Fail");

            Arrows[currentCommand].SetActive(false);
        }
        HandleInput();
    }
    private void LevelEndProcess() {
        // The carve sound, knife action, level increment and image change start only while
        // IsActing is false; IsActing is cleared below once CheckingActionDone reports the action
        // done.
        if(!pumpkinKnife.IsActing) {
            PlayGameEFX("CH2_CarvingPumpkin");
            pumpkinKnife.Action();
            currentLevel++;
            RenderingPumpkin();
        }
        if(pumpkinKnife.CheckingActionDone()) {
            pumpkinKnife.IsActing = false;
            // currentLevel was already incremented, so clearing level index 3 gives 4 and ends the
            // game: four levels play, one per levelInfo entry.
            if (currentLevel > 3)
            {
                GameProcess = InGameStep.End;
            } else
            {
                GameProcess = InGameStep.PrevLevel;
            }
        }
    }
    private void EndProcess() {
        if(!IsDone) {
            CompleteMinigame();
        }
    }
    
    #region FLOW
    private void ReadyHandleInput()
    {
        // Only a release off the UI that hits the start button object begins the game.
        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            target = GetClickedObject(Input.mousePosition);
            if (target == null) return;
            if (target.name == "CH2_StartBtn") {
                UIBtnStart.SetActive(false);
                SetBackBtnActive(false);
                GameProcess = InGameStep.PrevLevel;
                
                
            }
        }
    }
    #endregion
    protected override void HandleInput()
    {
        // A press counts only when it is off the UI, but any release ends the swipe, measured from
        // the last recorded press.
        if (Input.GetMouseButtonDown(0) && 
            !EventSystem.current.IsPointerOverGameObject() &&
            !CheckingTouchUI()) {
            OnClickStart();
        } else if (Input.GetMouseButtonUp(0)) {
            OnClickEnd();
        }
    }
    protected override void OnClickStart() {
        startPos = Input.mousePosition;
    }

    protected override void OnClickEnd() {
        endPos = Input.mousePosition;
        // Example: a press at (100,100) and a release at (100,250) give 150, which passes the 100
        // threshold and is checked against the shown arrow's direction.
        float distance = Vector2.Distance(startPos, endPos);
        if (distance >= minDistance)
        {
            if(Arrows[currentCommand].CheckingInputCommand(startPos,endPos)) {
                PopupEffect(true);
                Arrows[currentCommand].SetActive(false);

                PlayGameEFX("CH2_CarvingPumpkin_oneshot");
                // If more commands remain, the next arrow is shown; if the queue is empty, the
                // level is cleared and LevelEndProcess takes over.
                if (levelCommand.Count > 0) {
                    currentCommand = levelCommand.Dequeue();
                    Arrows[currentCommand].SetActive(true);
                } else {
                    GameProcess = InGameStep.LevelEnd;
                }
            } else {
                PlayGameEFX("CH2_CarvingPumpkin_Fail");
                GameProcess = InGameStep.Fail;
                PopupEffect(false);
                Arrows[currentCommand].SetActive(false);
            }
        }
    }
    
    private void InitArrow() {
        Arrows = new Dictionary<string, PumpkinArrow>();
        // Creates directionCount arrows, one per Direction value; keys are the enum names, so key
        // "RightUp" holds the arrow for direction 1.
        for (int i = 0; i < directionCount; ++i)
        {
            GameObject res = Instantiate(prefabsPumpkinArrow,
                                    parentArrows);

            PumpkinArrow arrow = res.GetComponent<PumpkinArrow>();
            arrow.Init((Direction)i);
            arrow.SetActive(false);
            Arrows.Add(((Direction)i).ToString(), arrow);
        }
    }

    /// <summary>
    /// At level n above 0, fades image n-1 out and image n in; at level 0, only image 0 fades in.
    /// </summary>
    private void RenderingPumpkin() {
        if (currentLevel > 0)
        {
            StartCoroutine(ChangeColor(currentLevel - 1, 0));
        }

        StartCoroutine(ChangeColor(currentLevel, 1));
    }
    private void SetLevel() {
        levelCommand.Clear();
        // The same limitTime is given to every arrow, since any of the eight may appear in the
        // level.
        string[] commands = levelInfo[currentLevel].command.Split(',');
        for (int i = 0; i < commands.Length; i++) {
            levelCommand.Enqueue(commands[i]);
        }
        foreach (var pumpkinArrow in Arrows) {
            pumpkinArrow.Value.SetLimitTime(levelInfo[currentLevel].limitTime);
        }
    }
    /// <summary>
    /// A success popup hides after 0.5 seconds; a fail popup waits 1.5 seconds and then also resets
    /// the game through UnPopupFailEffect.
    /// </summary>
    private void PopupEffect(bool IsSuccess) {
        if(IsSuccess) {
            UISuccess.SetActive(true);
            UIFail.SetActive(false);
            Invoke("UnPopupSuccessEffect",0.5f);
        } else {
            UISuccess.SetActive(false);
            UIFail.SetActive(true);
            Invoke("UnPopupFailEffect",1.5f);
        }
    }
    private void UnPopupSuccessEffect() {
        UISuccess.SetActive(false);
    }
    private void UnPopupFailEffect() {
        UIFail.SetActive(false);
        // This is the only path from Fail back to Init.
        GameProcess = InGameStep.Init;
    }
    /// <summary>
    /// Fades one pumpkin image toward white at the given alpha over about one second. Color.Lerp
    /// clamps time at 1, so the color reaches end exactly and the loop stops. At 50 frames per
    /// second, time grows by 0.02 a frame and the fade finishes in 50 frames.
    /// </summary>
    IEnumerator ChangeColor(int index,float alpha) {
        float time = 0;
        Color start = ImgPumpkin[index].color;
        Color end = new Color(1, 1, 1, alpha);
        //애니메이션 처리
        while (!ImgPumpkin[index].color.Equals( end)) {
            time += Time.deltaTime/1f;
            Color cur = Color.Lerp(start,end,time);
            ImgPumpkin[index].color = cur;
            yield return null;
        }
    }
}
