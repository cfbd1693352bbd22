/*
 * Runs a culvert maze built as floors of five rooms, with only the current room's object active. A
 * horizontal drag pans the room camera's pivot. A click without a drag, away from UI, raycasts
 * through that room's camera to find a gate. Gate names route to the current room's door handlers,
 * or complete the minigame when the fourth token is "End". Room changes run as a coroutine that
 * zooms and fades out, swaps the active room and camera, then zooms and fades back; isMoving
 * blocks input and other moves meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Culvert : MinigameBase
{
    [Header("Culvert")]
    public RectTransform currentPosInUI;

    /// <summary>
    /// The nested struct lets the inspector hold one room array per floor.
    /// </summary>
    [SerializeField] private infoCulvertRoom[] infoRooms;//infoRooms[y].rooms[x];//1층의 2방
    /// <summary>
    /// Filled by Init as rooms[floor][room].
    /// </summary>
    public Dictionary<int, Dictionary<int, CulvertRoom>> rooms;

    CulvertRoom currentRoom;

    [Header("Drag")]
    public float moveSpeed = 1.5f;
    public float minDragArea;
    public bool draging;
    bool touchUI;
    bool isMoving;
    protected Vector3 oriPivotPos = Vector3.zero;

    #region Change Cam
    float offsetOrthographic = 0.1f;       //orthographic 크기 변경 정도
    float offsetPerspective = 1f;       //perspective fieldOfView 변경 정도
    float changingTime = 0.4f;          //변경 시간
    #endregion
    void Awake()
    {
        Init();
    }

    #region Init
    void Init()
    {
        rooms = new Dictionary<int, Dictionary<int, CulvertRoom>>();
        for (int y = 0; y < infoRooms.Length; y++)
        {
            var floorRooms = new Dictionary<int, CulvertRoom>();
            // Each floor needs at least five rooms in the inspector, because indexes 0 to 4 are
            // read without checking.
            for (int x = 0; x < 5; x++)
            {
                infoRooms[y].rooms[x].Init(this);
                floorRooms.Add(x, infoRooms[y].rooms[x]);
            }
            rooms.Add(y, floorRooms);
        }
    }

    /// <summary>
    /// Marker grid with a 33-unit step and 23-unit margin: floor 1, room 2 gives (89, 56).
    /// </summary>
    void SetCurrentPosInUI(int floor, int room)
    {
        float x = 23 + room * 33;
        float y = 23 + floor * 33;

        currentPosInUI.anchoredPosition = new Vector3(x, y);
    }

    /// <summary>
    /// Hides the previous room and resets its camera's local position. It then points the inherited
    /// sceneCam and camPivot at the new room, which GetClickedObject and OnDrag use.
    /// </summary>
    void SetCurrentCameraInGame(int floor, int room)
    {
        if(currentRoom != null)
        {
            currentRoom.gameObject.SetActive(false);
            currentRoom.sceneCam.transform.localPosition = new Vector3(0f, 0.35f, 3.98f);
        }
        rooms[floor][room].gameObject.SetActive(true);
        sceneCam = rooms[floor][room].sceneCam;
        camPivot = rooms[floor][room].camPivot;        
    }

    /// <summary>
    /// Ignores requests while a move is running, so transitions never overlap.
    /// </summary>
    public void SetCurrentRoom(int floor, int room)
    {
        if (isMoving) return;
        StartCoroutine(SetRoom(floor, room));
    }

    IEnumerator SetRoom(int floor, int room)
    {
        isMoving = true;
        yield return RoutineCameraIn();
        SetCurrentPosInUI(floor, room);
        SetCurrentCameraInGame(floor, room);
        // currentRoom is updated only after the swap, so SetCurrentCameraInGame can still reach
        // the old room to hide it.
        currentRoom = rooms[floor][room];
        yield return RoutineCameraOut();
        isMoving = false;
    }

    #endregion

    void Start()
    {
        // The maze opens on floor 0, room 2. currentRoom is still null here, so no previous room
        // is hidden.
        SetBackBtnActive(false);
        SetCurrentPosInUI(0, 2);
        SetCurrentCameraInGame(0, 2);
        currentRoom = rooms[0][2];
        oriPos = Vector3.zero;
    }
    void Update()
    {
        HandleInput();
    }
    #region Drag
    void CheckingEventSystem()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, results);
        touchUI = results.Count > 0;
    }

    /// <summary>
    /// Input is skipped while HRManager reports multi-action play, after completion, or during a
    /// room change. The UI check runs on press, and its result is read on release.
    /// </summary>
    protected override void HandleInput()
    {
        if (HRManager.instance.CheckingMultiActionPlay())
            return;
        if (IsDone || isMoving) return;
        if (Input.GetMouseButtonDown(0))
        {
            CheckingEventSystem();
            OnClickStart();
        }
        else if (Input.GetMouseButton(0))
        {
            OnDrag();
        }
        else if(Input.GetMouseButtonUp(0))
        {
            OnClickEnd();
        }
    }
    #region MouseManager
    bool isClickStart;

    /// <summary>
    /// Records the press position and the pivot's starting position; the drag offset is measured
    /// from these.
    /// </summary>
    protected override void OnClickStart()
    {
        isClickStart = true;
        oriPos = Input.mousePosition;
        oriPivotPos = camPivot.transform.localPosition;
    }


    /// <summary>
    /// The pivot's x is its start x minus the cursor's x travel times moveSpeed, clamped to ±1.74.
    /// From a start of 0, moving 10 px right at speed 1.5 gives -15, which clamps to -1.74.
    /// </summary>
    protected override void OnDrag()
    {
        if (!isClickStart) return;

        Vector3 position = Input.mousePosition;

        CheckingDrag(position);

        if (draging)
        {
            Vector3 pivotPos = oriPivotPos;
            //맨처음 마우스 누른 x위치(oriPos.x)에서 마우스 x위치(position.x)를 빼서 차이(양수/음수가 관건), movespeed 곱해서 그 값만큼 이동 하기
            float v = position.x - oriPos.x;
            v = pivotPos.x - v * moveSpeed;
            pivotPos.x = v;
            pivotPos.x = Mathf.Clamp(pivotPos.x, -1.74f, 1.74f);
            camPivot.transform.localPosition = pivotPos;
        }
    }

    /// <summary>
    /// A release counts as a click only when no drag started and the press was not over UI;
    /// otherwise the drag flag is cleared.
    /// </summary>
    protected override void OnClickEnd()
    {
        if (!isClickStart) return;
        if (!draging)
        {
            if (!touchUI)
            {
                target = GetClickedObject(Input.mousePosition);
                OnClickBtn();
            }
        }
        else
        {
            draging = false;
        }

        touchUI = false;
        isClickStart = false;
    }

    /// <summary>
    /// Only horizontal travel counts. Once it exceeds minDragArea the flag latches until release,
    /// so returning to the start point still is not a click.
    /// </summary>
    private void CheckingDrag(Vector2 pos)
    {
        float draggingArea = oriPos.x - pos.x;
        if (Mathf.Abs(draggingArea) > minDragArea && !draging)
        {
            draging = true;
        }
    }
    #endregion

    /// <summary>
    /// Casts from the current room's camera, not Camera.main, at unlimited distance. The result is
    /// null when nothing is hit.
    /// </summary>
    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        RaycastHit hit;
        Ray ray = sceneCam.ScreenPointToRay(mousePos);
        Physics.Raycast(ray, out hit, Mathf.Infinity);
        if (hit.collider != null)

        {
            target = hit.collider.gameObject;
        }
        return target;
    }

    /// <summary>
    /// Names split on '_' need at least three parts, with "CulvertGate" second.
    /// "X_CulvertGate_Right" opens the right door; "X_CulvertGate_Left_End" completes the game
    /// instead. The sound plays before the End check.
    /// </summary>
    void OnClickBtn()
    {
        if (target == null || isMoving) return;
        var touchWord = target.name.Split('_');
        if (touchWord.Length < 3) return;
        if (touchWord[1] != "CulvertGate") return;

        PlayGameEFX("CH3_WalkingCulvert");
        Debug.Log("문클릭");

        if (touchWord.Length > 3)
        {
            if (touchWord[3] == "End")
            {
                CompleteMinigame();
                return;
            }
        }

        switch (touchWord[2])
        {
            case "Left":
                currentRoom.OnClickBtnLeftDoor();
                break;

            case "Center":
                currentRoom.OnClickBtnCenterDoor();
                break;

            case "Right":
                currentRoom.OnClickBtnRightDoor();
                break;

            case "Back":
                currentRoom.OnClickBtnBackDoor();
                break;

            default:
                Debug.LogError("Wrong Input");
                break;
        }
    }
    #endregion

    #region Change Cam
    public void CameraIn()
    {
        StartCoroutine(RoutineCameraIn());
    }
    public void CameraOut()
    {
        StartCoroutine(RoutineCameraOut());
    }


    /// <summary>
    /// Starts the background fade and the camera zoom in parallel, then waits until both report
    /// done. The camera's projection picks the orthographic or the perspective routine.
    /// </summary>
    IEnumerator RoutineCameraIn()
    {
        yield return new WaitUntil(() => currentRoom != null);
        bool orthographic = currentRoom.sceneCam.orthographic;
        bool camDone = false;
        bool bgDone = false;

        StartCoroutine(InGameUI.instance.background.FadeInWithChangeCam((x) => bgDone = x));

        if (orthographic)
        {
            StartCoroutine(UpdateOrthographic((x) => camDone = x, true));
        }
        else
        {
            StartCoroutine(UpdatePerspective((x) => camDone = x, true));
        }

        yield return new WaitUntil(() => camDone && bgDone == true);

    }

    IEnumerator RoutineCameraOut()
    {
        yield return new WaitUntil(() => currentRoom != null);
        bool orthographic = currentRoom.sceneCam.orthographic;
        bool camDone = false;
        bool bgDone = false;

        StartCoroutine(InGameUI.instance.background.FadeOutWithChangeCam((x) => bgDone = x));

        if (orthographic)
        {
            StartCoroutine(UpdateOrthographic((x) => camDone = x, false));
        }
        else
        {
            StartCoroutine(UpdatePerspective((x) => camDone = x, false));
        }

        yield return new WaitUntil(() => camDone && bgDone == true);
    }

    /// <summary>
    /// Zoom in runs from the current size to size minus 0.1; zoom out runs from size minus 0.1 back
    /// up. Each runs over 0.4 s, and Lerp clamps at t=1 so the loop ends. The last line restores
    /// the size read at the start: 5 goes to 4.9, then resets to 5, so in/out pairs never drift.
    /// </summary>
    IEnumerator UpdateOrthographic(System.Action<bool> callback, bool isZoomin)
    {
        float time = 0f;

        float oriFov = currentRoom.sceneCam.orthographicSize;
        float endFov = oriFov - offsetOrthographic;

        float startFov = oriFov;
        if (!isZoomin)
        {
            startFov = endFov;
            endFov = oriFov;
        }

        float curFov = Mathf.Lerp(startFov, endFov, time);
        while (!Mathf.Approximately(curFov, endFov))
        {
            time += Time.deltaTime / changingTime;
            curFov = Mathf.Lerp(startFov, endFov, time);
            currentRoom.sceneCam.orthographicSize = curFov;
            yield return null;
        }
        currentRoom.sceneCam.orthographicSize = oriFov;
        callback(true);
    }

    /// <summary>
    /// Same as the orthographic routine, but it works on field of view with a 1-degree step.
    /// </summary>
    IEnumerator UpdatePerspective(System.Action<bool> callback, bool isZoomin)
    {
        float time = 0f;

        float oriFov = currentRoom.sceneCam.fieldOfView;
        float endFov = oriFov - offsetPerspective;

        float startFov = oriFov;
        if (!isZoomin)
        {
            startFov = endFov;
            endFov = oriFov;
        }

        float curFov = Mathf.Lerp(startFov, endFov, time);
        while (!Mathf.Approximately(curFov, endFov))
        {
            time += Time.deltaTime / changingTime;
            curFov = Mathf.Lerp(startFov, endFov, time);
            currentRoom.sceneCam.fieldOfView = curFov;
            yield return null;
        }
        currentRoom.sceneCam.fieldOfView = oriFov;
        callback(true);
    }
    #endregion



    [System.Serializable]
    public struct infoCulvertRoom
    {
        public CulvertRoom[] rooms;
    }
}
