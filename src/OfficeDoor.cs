/*
 * Runs a timed nail-hammering game through a four-step state machine. PrevGame activates nails and
 * prepares board 1, Ready waits for the start button, GameFlow handles hammer input until the
 * 30-second timer runs out, and End shows the result and hands Score to the paper game. Pressing
 * the hammer shifts the board under it, holding tilts the hammer back, and releasing swings it
 * down. SmashingNail then hammers the current nail with power taken from the release angle, shifts
 * the board on, and sets IsOverTurn so the next frame snaps the board into place and, once a nail
 * is finished, recycles a board. AfterSmashing turns each judgment into combo, score and effects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class OfficeDoor : MinigameBase
{
    public enum Judgment
    {
        Miss,
        Bad,
        Good,
        Perfect,

    }

    private enum OfficeDoorStep
    {
        PrevGame,
        Ready,
        GameFlow,
        End,

    }
      
    [Header("OfficeDoor")]

    [SerializeField]
    private GameObject prefabNail;

    [SerializeField]
    private Transform transHammer;

    [SerializeField]
    private Transform WoodBoard;

    [SerializeField]
    private OfficeDoorWoodBoard[] WoodBoards;   


    [Space]

    [SerializeField]
    private GameObject btnStart;
    [SerializeField]
    private GameObject Result;
    [SerializeField]
    private Text textResultEarnTime;

    [SerializeField]
    private Text textlimitTime;
    [SerializeField]
    private Text textEarnTime;

    /// <summary>
    /// Seconds left. Timer decrements it once per real-time second, and Init resets it to 30.
    /// </summary>
    public int LimitTime = 30;
    public int Combo = 0;
    public int Score = 0;

    [Space]
    // 게임 플로우
    OfficeDoorStep GameProcess;

    /// <summary>
    /// Index into WoodBoards. UpadeBoard cycles it through 1, 2, 0, so three boards are expected.
    /// </summary>
    public int currentBoard = 1;

    /// <summary>
    /// Three board widths are the loop distance UpadeBoard uses to move a finished board back.
    /// </summary>
    float widthBoard = 12.8f;
    float moveTime = 0.2f;
    Vector3 hitPos = Vector3.zero;

    
    /// <summary>
    /// These are x shifts: the first is applied when the hammer is grabbed and the second after
    /// each hit. GameFlowProcess snaps the board to oriPos plus their sum.
    /// </summary>
    float zeroTohammerPointPosX = 1.1f;
    float movingPosX = 2.1f;
       
    /// <summary>
    /// IsMoving is set while a board move runs, IsOverTurn after a hit's move ends, IsMoveNextNail
    /// when a nail is finished, and AbleToSmashing while the hammer swings down. OnClickStart
    /// refuses a new grab while any of the last three are set.
    /// </summary>
    bool IsMoving = false;
    public bool IsOverTurn = false;

    public bool IsMoveNextNail = false; 
    public bool AbleToSmashing = false;
   
    public float rotateSpeed = 5.0f;
    public float rotateValue = 0;
    

    Quaternion effectRot = Quaternion.Euler(0, 0, 20);

    [Space]
    [SerializeField]
    private Transform parentEffect;

    public OfficeDoorHitEffect hitEffect;
    public GameObject MissEffect;
    public GameObject BadEffect;
    public GameObject GoodEffect;
    public GameObject PerfectEffect;
    public GameObject ScoreEffect;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// GameProcess is not reset here; it starts at PrevGame, the enum's default value.
    /// </summary>
    void Init()
    {
        Combo = 0;
        Score = 0;

        LimitTime = 30;

        btnStart.SetActive(true);
        Result.SetActive(false);
    }

    protected void Update()
    {
        switch(GameProcess)
        {
            case OfficeDoorStep.PrevGame:
                PrevGameProcess();         
                break;

            case OfficeDoorStep.Ready:
                break;

            case OfficeDoorStep.GameFlow:
                GameFlowProcess();                
                break;

            case OfficeDoorStep.End:
                EndProcess();
                break;
        }
    }

    /// <summary>
    /// Activates only the nails at or left of world x 0 on every board, then starts on board 1. It
    /// moves to Ready in the same frame.
    /// </summary>
    void PrevGameProcess()
    {
        for (int j = 0; j < WoodBoards.Length; ++j)
        {
            for (int i = 0; i < WoodBoards[j].WoodBoardNails.Length; ++i)
            {
                if (WoodBoards[j].WoodBoardNails[i].transform.position.x <= 0)
                {
                    WoodBoards[j].WoodBoardNails[i].Active();
                }
            }
        }

        currentBoard = 1;
        WoodBoards[currentBoard].InitializeCurrentNail();

        GameProcess = OfficeDoorStep.Ready;
    }

    public void OnClickBtnStart()
    {
        if (GameProcess == OfficeDoorStep.Ready)
        {
            btnStart.SetActive(false);

            StartCoroutine(Timer());
            GameProcess = OfficeDoorStep.GameFlow;
        }
    }

    /// <summary>
    /// Decrements before displaying, so the label reads 29s first and 0s last.
    /// WaitForSecondsRealtime is not affected by timeScale.
    /// </summary>
    IEnumerator Timer()
    {
        while (LimitTime > 0)
        {
            --LimitTime;
            textlimitTime.text = string.Format("{0}{1}", LimitTime.ToString(), "s");     
                       
            yield return new WaitForSecondsRealtime(1);
        }

        GameProcess = OfficeDoorStep.End;
    }

    void GameFlowProcess()
    {       
        if (IsOverTurn)
        {            
            // Sets the board from oriPos, saved when the hammer was grabbed, plus both shifts,
            // rather than from where the lerps left it. The z value becomes 0.
            WoodBoard.localPosition = new Vector3(oriPos.x + zeroTohammerPointPosX + movingPosX, oriPos.y);
            UpadeBoard();            

            IsOverTurn = false;
        }
        else
        {
            HandleInput();
        }
    }

    protected override void HandleInput()
    {   
        // CheckingTouchUI stops presses on UI from starting a grab.
        if (Input.GetMouseButtonDown(0) && !mouseState && !CheckingTouchUI())
        {            
            OnClickStart();
        }
        else if(Input.GetMouseButtonUp(0) && mouseState)
        {            
            OnClickEnd();
        }       

        // OnDrag is called every frame but does nothing unless a grab is held.
        OnDrag();
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null) return;

        if (target.name != "Hammer") return;
        // Only the object named Hammer starts a grab, and not while a board move, a swing or a
        // nail change is pending.
        if (IsMoveNextNail || AbleToSmashing || IsMoving) return;
        
        mouseState = true;

        // The hammer starts upright at 90 degrees. Holding lowers rotateValue, and a lower value
        // gives more power.
        rotateValue = 90;
        transHammer.localRotation = Quaternion.Euler(0, 0, rotateValue);
            
        oriPos = WoodBoard.localPosition;

            float GotoPosX = WoodBoard.position.x + zeroTohammerPointPosX;        

        StartCoroutine(MoveWoodBoard(new Vector3(GotoPosX, -2.8f, 0)));      
    }
        

    protected override void OnDrag()
    {
        if (!mouseState) return;

        // Tilts at rotateSpeed degrees per second (5 by default), clamped to -90..90. A full tilt
        // from 90 to -90 therefore takes 36 seconds.
        rotateValue -= Time.deltaTime * rotateSpeed;        
        rotateValue = Mathf.Clamp(rotateValue, -90, 90);
        transHammer.localRotation = Quaternion.Euler(0, 0, rotateValue);        
    } 


    protected override void OnClickEnd()
    {
        if (!mouseState) return;

        // AbleToSmashing stays true until RotateHammer finishes, which blocks a new grab
        // mid-swing. rotateValue keeps the release angle for SmashingNail.
        AbleToSmashing = true;
        mouseState = false;

        // 해머를 내려치는 연출

        StartCoroutine(RotateHammer(Quaternion.Euler(0, 0, 90)));
    }

    public IEnumerator SmashingNail(Vector3 Pos)
    {
        hitPos = Pos;
        // Power comes from rotateValue at release, because RotateHammer turns only the transform
        // and leaves rotateValue alone.
        WoodBoards[currentBoard].GetCurrentNail().Hammer(ConvertRotateValueToHammerPower(rotateValue));        

        // 소리추가 [CH4_Hit]
        PlayGameEFX("CH4_Hit");

        // 적중한 전 못의 바닥에 닿았을 경우
        if (WoodBoards[currentBoard].SetCurrentNailToNext())
        {
            IsMoveNextNail = true;
        }

        // Waits for the board shift to finish before setting IsOverTurn, so GameFlowProcess sees
        // the flag only after the move.
        float GotoPosX = WoodBoard.position.x + movingPosX;       
        yield return StartCoroutine(MoveWoodBoard(new Vector3(GotoPosX, -2.8f, 0)));

        IsOverTurn = true;
    }

    void UpadeBoard()
    {
        // Acts only after a hit has finished a nail.
        if (!IsMoveNextNail) return;

        // Moves the previous board three widths back (38.4 units) so it is reused ahead, then
        // resets and reactivates all of its nails.
        WoodBoards[currentBoard].BeforeWood.tr.localPosition = new Vector3
        (
            WoodBoards[currentBoard].BeforeWood.tr.localPosition.x - widthBoard * 3
            , WoodBoards[currentBoard].BeforeWood.tr.localPosition.y
            ,0
        );

        for (int i = 0; i < WoodBoards[currentBoard].BeforeWood.WoodBoardNails.Length; ++i)
        {
            WoodBoards[currentBoard].BeforeWood.WoodBoardNails[i].Initialize();
            WoodBoards[currentBoard].BeforeWood.WoodBoardNails[i].Active();
        }

        WoodBoards[currentBoard].BeforeWood.InitializeCurrentNailZero();

        ++currentBoard;
        // Wraps index 2 back to 0.
        currentBoard %= 3;

        IsMoveNextNail = false;
    }

    void EndProcess()
    {   
        if(!IsDone)
        {
            // IsDone makes this block run once, even though Update keeps calling EndProcess while
            // in End.
            IsDone = true;


            textResultEarnTime.text = textEarnTime.text;
            Result.SetActive(true);
            // The delay leaves the result panel visible for two seconds before the scene is left.
            Invoke("CompleteMinigame", 2);
        }
    }
    
    protected override void CompleteMinigame()
    {
        ChapterEngine.instance.UnActiveMiniGameScene();
        PaperGameEngine.paperInstance.PlayGame(Score);
    }

    public void AfterSmashing(Judgment judg, int hammerValue = 0)
    {
        GameObject effect = null;
        int Goal = 0;

        switch (judg)
        {
            // Miss and Bad both reset the combo. Miss scores nothing, while Bad adds hammerValue
            // unchanged.
            case Judgment.Miss:
                Combo = 0;

                // 소리 추가 [CH4_MissHit]
                PlayGameEFX("CH4_MissHit");
                effect = Instantiate(MissEffect, hitPos, effectRot, parentEffect);
                break;

            case Judgment.Bad:
                Combo = 0;

                Goal = hammerValue;
                Score += Goal;

                effect = Instantiate(BadEffect, hitPos, effectRot, parentEffect);
                break;

            case Judgment.Good:
                // Combo rises by one up to 10, and each step doubles the payout. For example,
                // hammerValue 20 at combo 3 gives 20 * 8 = 160, and at the cap it gives 20 * 1024
                // = 20480.
                Combo = Mathf.Clamp(Combo += 1, 0, 10);

                Goal = hammerValue * (int)Mathf.Pow(2, Combo);
                Score += Goal;

                effect = Instantiate(GoodEffect, hitPos, effectRot, parentEffect);

                break;

            case Judgment.Perfect:

                Combo = 10;
                // Perfect sets the combo to its cap and adds 60000, which DisplayScore shows as
                // exactly one minute.
                Goal = 60000;
                Score += Goal;
                effect = Instantiate(PerfectEffect, hitPos, effectRot, parentEffect);

                break;
        }
                
        hitEffect.ActionHitEffect(hitPos);
        // effect is null if judg matches no case, so every Judgment value must create an effect
        // here.
        effect.GetComponent<OfficeDoorEffect>().EffectResult(Combo);

        GameObject score_effect = Instantiate(ScoreEffect, parentEffect);
        score_effect.GetComponent<OfficeDoorScoreEffect>().ActionScoreEffect(Goal);
                
        DisplayScore();
    }
    
    void DisplayScore()
    {
        // Score is shown as minutes, seconds and milliseconds, with 60000 per minute. The leading
        // 0 forces all five digits, so 75500 splits into 1 and 15500 and shows as 01:15.500.
        int min = Score / 60000;
        int sec = Score % 60000;

        textEarnTime.text = string.Format("{0:00}:{1:0#'.'###}", min, sec);
    }

    IEnumerator MoveWoodBoard(Vector3 toPos)
    {
        // Queues behind any running move so that two lerps do not write the board at once.
        // IsMoving is set with no yield in between.
        while (IsMoving)
        {
            yield return new WaitForEndOfFrame();
        }

        float time = 0.0f;

        Vector3 start = WoodBoard.localPosition;
        Vector3 cur = Vector2.Lerp(start, toPos, time);

        IsMoving = true;        
        // Lerp clamps time at 1, so the loop ends once the target is reached after moveTime
        // seconds (0.2). The comparison is approximate, as start plus the full offset may miss
        // toPos by a rounding step.
        while (WoodBoard.localPosition != toPos)
        {            
            time += (Time.deltaTime / moveTime);
            cur = Vector3.Lerp(start, toPos, time);
            WoodBoard.localPosition = cur;
            yield return null;
        }
        IsMoving = false;
    }

    IEnumerator RotateHammer(Quaternion toRot)
    {
        float time = 0.0f;

        Quaternion start = transHammer.localRotation;
        Quaternion cur = Quaternion.Lerp(start, toRot, time);

        Debug.Log("Rotate Hammer1");
        // Compares only the z components of the quaternions. Lerp clamps time at 1, so the hammer
        // reaches toRot after moveTime seconds.
        while (!Mathf.Approximately(transHammer.localRotation.z, toRot.z))
        {
            time += (Time.deltaTime / moveTime);
            cur = Quaternion.Lerp(start, toRot, time);
            transHammer.localRotation = cur;
            yield return null;
        }

        AbleToSmashing = false;
    }

    int ConvertRotateValueToHammerPower(float rotateValue)
    {
        // Maps the angle to 0..50: a release at 90 gives 0, at 54 gives 36 / 3.6 = 10, and at -90
        // gives 50. The cast truncates.
        float hammerPower = 90.0f - rotateValue;
        hammerPower /= 3.6f;
                
        return (int)(hammerPower);
    }
    
    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        
        // Using the camera's distance as depth puts the point on the z = 0 plane. The zero-length
        // cast then finds the collider under that point.
        Vector3 rayVec = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D hitResult = Physics2D.Raycast(rayVec, Vector2.zero, 0);

        if (hitResult.collider != null)
        {
            target = hitResult.collider.gameObject;
        }

        return target;
    }
}
