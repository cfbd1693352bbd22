using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 인게임 조작계 Class
/// </summary>
public class GameInput : MonoBehaviour {
    //도서관 맵에서 중앙축 회전각 Max값
    private float camRotateMax = 45f;
    //도서관 맵에서 중앙축 회전각 Min값
    private float camRotateMin = -75f;

    //마우스, 터치 Input 값
    [HideInInspector]
    public Vector2 inputValue = Vector2.zero;
    //회전 속도
    public float camRotateSpeed = 1f;
    //회전시 화면상 각도
    public float screenAngle = 30f;
    //좌우 드래그시 이동 스피드
    public float widthSpeed = 1f;
    //상하 드래그시 이동 스피드
    public float heightSpeed = 0.1f;
    
    //터치시작 position
    protected Vector2 firstPos = Vector2.zero;
    //터치시작 카메라 회전값
    protected Quaternion firstRot = Quaternion.identity;
    //터치시작 카메라 이동값
    protected Vector3 firstPivotPos = Vector3.zero;
    //초기조작계 셋팅이 끝난 카메라 이동값
    private Vector3 originPivotPos = Vector3.zero;

    //조작활성화
    [HideInInspector]
    public bool inputEnable;
    [HideInInspector]
    public bool pickingEnable;

    //조작대상 카메라
    public Camera GameCam;
    public GameObject CenterPivot;

    //카메라 이동 타입 (회전,좌우이동,상하이동)
    public CameraMoveType camMoveType;
    //드래그 방식 (델타방식, 방향전환 방식)
    public InputDrag inputDrag;

    //손 떼어낸 후 타입 카메라이동 연산 스피드
    public float camAddForceSpeed;

    //UI터치 감지
    protected bool touchUI;

    //조작 시작시에는 OnClick 발생, 이동중 드래그로 넘겨지면 Swipe로 넘어옴
    protected bool draging;
    //Click, Dragging 판정 최소 범위
    public float minDragArea;
    
    //연산 최소 단위
    private float minCheckUnit = 0.1f;

    //카메라 이전 값
    private float prevValue;
    
    //벽체크
    private float leftBoundx, rightBoundx, upBoundy, downBoundy;

    //카메라 무빙 스피드
    private float speed = 10f;

    //360도 카메라값 보정 (각도 초과 방지)
    private float camRotateOffset;
    //반대로 도는 타입의 맵 파일
    private bool camUpnDown;
    //반대로 도는 맵일 시, 드래그 방향이 반대로 됨
    private float tempX;

    //오브젝트 클릭 여부
    private bool IsClickObject;

    //디버그용
    private string debug = string.Empty;

    /// <summary>
    /// 인게임 조작계 초기셋팅
    /// </summary>
    /// <param name="cam">타겟팅 카메라</param>
    /// <param name="pivot">타겟팅 카메라의 CenterPivot</param>
    /// <param name="type">이동 타입</param>
    /// <param name="rotMax">회전타입의 회전값 Max (드래그 예외처리용)</param>
    /// <param name="rotMin">회전타입의 회전값 Min (드래그 예외처리용)</param>
    /// <param name="isUpnDown">회전타입에서 반대로 회전하는 맵</param>
    public void InGameInputSet(Camera cam, GameObject pivot, CameraMoveType type, float rotMax = 0, float rotMin = 0, bool isUpnDown = false)
    {
        GameCam = cam;
        CenterPivot = pivot;
        camMoveType = type;

        originPivotPos = CenterPivot.transform.position;

        firstRot = CenterPivot.transform.rotation;
        firstPivotPos = CenterPivot.transform.position;

        camRotateMax = rotMax;
        camRotateMin = rotMin;
        // Width of the angle gap that Surround rotation jumps across: with rotMax 45 and rotMin
        // -75 the usable span is 120, so the offset is 240.
        camRotateOffset = 360f - (camRotateMax - camRotateMin);
        camUpnDown = isUpnDown;

        // Runs after originPivotPos is stored, because PreCalcBounding moves the pivot to probe
        // the walls and then restores it from originPivotPos.
        PreCalcBounding();

        Debug.Log("Check input true");
        pickingEnable = true;
    }

    /// <summary>
    /// 인게임 조작계 활성화
    /// </summary>
    /// <param name="set"></param>
    public void InGameInputSet(bool set)
    {
        inputEnable = set;
    }
    /// <summary>
    /// 아이템 선택이벤트 설정
    /// </summary>
    /// <param name="set"></param>
    public void InGamePickingSet(bool set)
    {
        Debug.Log("Check input " + set.ToString());
        pickingEnable = set;
    }

    /// <summary>
    /// 입력된 이동값만큼 회전각 연산
    /// </summary>
    /// <param name="moveOffset">이동값</param>
    /// <returns>연산된 회전비율</returns>
    public float GetPivotYAxis(float moveOffset)
    {
        // Converts a pixel drag into degrees: a drag across the full screen width turns
        // screenAngle degrees, so with screenAngle 30 and a 1080-pixel screen, a 540-pixel drag
        // gives -15.
        float rotVar_Y = moveOffset * screenAngle / Screen.width;
        return -rotVar_Y;
    }

    /// <summary>
    /// 타겟 오브젝트 Pick검사 함수
    /// </summary>
    /// <param name="screenPos">검사 대상 좌표</param>
    /// <returns>검사로 선택된 대상 오브젝트</returns>
    public GameObject PickingObject(Vector2 screenPos)
    {
        if (GameCam == null)
        {
            GameCam = Camera.main;
        }
        Ray ray = GameCam.ScreenPointToRay(screenPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 드래깅 및 크릭 예외처리 함수(width)
    /// </summary>
    /// <param name="pos">검사할 좌표</param>
    private void CheckingDrag(Vector2 pos)
    {
        float val_x = firstPos.x - pos.x;
        // Once a touch passes minDragArea it stays a drag until InputEnd clears it, so moving back
        // near the start still counts as a drag.
        if(Mathf.Abs(val_x) > minDragArea && draging == false)
        {
            draging = true;
        }
    }

    private void CheckingDrag_Height(Vector2 pos)
    {
        float val_y = firstPos.y - pos.y;
        if (Mathf.Abs(val_y) > minDragArea && draging == false)
        {
            draging = true;
        }
    }

    /// <summary>
    /// EventSystem을 통한 UI Touch체크
    /// </summary>
    public virtual void CheckingEventSystem()
    {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            touchUI = true;
            return;
        }
        touchUI = false;
    }

    /// <summary>
    /// 벽체크
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private float CheckingWall(float value)
    {
        // Without a ChapterEngine no bounds were probed, so the value passes through unclamped.
        if(ChapterEngine.instance != null)
        {
            switch (camMoveType)
            {
                case CameraMoveType.Surround:
                    break;
                case CameraMoveType.Width:
                    if (value < leftBoundx)
                        return leftBoundx;
                    else if (value > rightBoundx)
                        return rightBoundx;
                    break;
                case CameraMoveType.Height:
                    // The Height type stores its bounds from the pivot's x coordinate, so upBoundy
                    // and downBoundy hold x values.
                    if (value > upBoundy)
                        return upBoundy;
                    else if (value < downBoundy)
                        return downBoundy;
                    break;
                case CameraMoveType.Fix:
                    break;
                default:
                    break;
            }
        }
        return value;
    }

    /// <summary>
    /// Probes each wall by stepping the pivot in minCheckUnit steps until the wall check turns
    /// false; the loops end only if ChapterEngine eventually reports the pivot clear of the wall.
    /// </summary>
    private void PreCalcBounding()
    {
        if (ChapterEngine.instance != null)
        {
            CenterPivot.transform.position = ChapterEngine.instance.GetLeftTopWall();
            // Width walks right from the left-top wall, while Height walks toward smaller x, and
            // the reached x becomes the upper bound.
            while (ChapterEngine.instance.CheckingLeftTopWall())
            {
                var pos = CenterPivot.transform.position;
                if (camMoveType == CameraMoveType.Width)
                {
                    pos.x += minCheckUnit;
                }
                else if (camMoveType == CameraMoveType.Height)
                {
                    pos.x -= minCheckUnit;
                }
                CenterPivot.transform.position = pos;
            }
            if (camMoveType == CameraMoveType.Width)
            {
                leftBoundx = CenterPivot.transform.position.x;
            }
            else if (camMoveType == CameraMoveType.Height)
            {
                upBoundy = CenterPivot.transform.position.x;
            }

            CenterPivot.transform.position = ChapterEngine.instance.GetRightDownWall();
            while (ChapterEngine.instance.CheckingRightDownWall())
            {
                var pos = CenterPivot.transform.position;
                if (camMoveType == CameraMoveType.Width)
                {
                    pos.x -= minCheckUnit;
                }
                else if (camMoveType == CameraMoveType.Height)
                {
                    pos.x += minCheckUnit;
                }
                CenterPivot.transform.position = pos;
            }
            if (camMoveType == CameraMoveType.Width)
            {
                rightBoundx = CenterPivot.transform.position.x;
            }
            else if (camMoveType == CameraMoveType.Height)
            {
                downBoundy = CenterPivot.transform.position.x;
            }
        }
        // Restores the pivot, since the probing above leaves it at the right-down wall.
        CenterPivot.transform.position = originPivotPos;
    }

    /// <summary>
    /// Touch입력 시작시 처리함수
    /// </summary>
    /// <param name="pos">Touch 시작 지점</param>
    public void InputStart(Vector2 pos)
    {
        // A touch that began over UI leaves the drag anchors untouched, and InputUpdate ignores it
        // too.
        if (touchUI)
            return;

        // Drag offsets are measured from these anchors rather than from frame to frame, so each
        // update sets an absolute pose.
        firstPos = pos;
        firstRot = CenterPivot.transform.rotation;
        firstPivotPos = CenterPivot.transform.position;
    }

    /// <summary>
    /// Touch입력 Drag중인 동안 처리함수
    /// </summary>
    /// <param name="pos">Touch 진행중 현재 위치</param>
    public void InputUpdate(Vector2 pos)
    {
        if (touchUI)
            return;

        switch(camMoveType)
        {
            case CameraMoveType.Surround:
                InputSurround(pos);
                break;
            case CameraMoveType.Width:
                InputWidth(pos);
                break;
            case CameraMoveType.Height:
                InputHeight(pos);
                break;
            case CameraMoveType.Fix:
                InputFix(pos);
                break;
        }
    }

    /// <summary>
    /// Touch입력 종료 후 처리함수
    /// </summary>
    /// <param name="pos">Touch 최종 종료지점(손 땐곳)</param>
    public void InputEnd(Vector2 pos)
    {
        if (draging == false)
        {
            // A tap picks an object only when picking is on, no multi-action is playing and the
            // touch did not start on UI.
            if (pickingEnable == true && HRManager.instance.CheckingMultiActionPlay() != true && touchUI != true)
            {
                IsClickObject = true;
                GameObject target = PickingObject(pos);
                if (target != null)
                {
                    HRManager.instance.SelectObject(target.name);
                }
            }
        }
        else
        {
            draging = false;
        }
        // Resetting here means every new touch must check for UI again in InputStart.
        touchUI = false;
    }

    private void InputSurround(Vector2 pos)
    {
        CheckingDrag(pos);

        if (draging)
        {
            if (inputEnable)
            {
                float val_x;

                if (camUpnDown == false)
                    val_x = pos.x - firstPos.x;
                else
                    val_x = firstPos.x - pos.x;

                Quaternion rotVar_y = Quaternion.AngleAxis(GetPivotYAxis(val_x), Vector3.up);
                
                rotVar_y = firstRot * rotVar_y;
                Vector3 convert = rotVar_y.eulerAngles;

                // eulerAngles returns 0 to 360; shifting into -180 to 180 lets the result be
                // compared with negative limits such as rotMin.
                if (convert.y > 180)
                {
                    convert.y = convert.y - 360;
                }

                // On leaving the allowed arc, the angle jumps by camRotateOffset to the other end,
                // wrapping instead of clamping; the drag direction check keeps it from jumping
                // while moving back inward.
                if (convert.y >= camRotateMax && val_x < 0)
                {
                    convert = new Vector3(convert.x, convert.y + camRotateOffset, convert.z);
                }
                else if (convert.y <= camRotateMin && val_x > 0)
                {
                    convert = new Vector3(convert.x, convert.y - camRotateOffset, convert.z);
                }
                CenterPivot.transform.rotation = Quaternion.Euler(convert);
                // Resets the keyboard accumulator so switching to keys starts from no extra
                // rotation.
                tempX = 0;
            }
        }
    }

    private void InputWidth(Vector2 pos)
    {
        CheckingDrag(pos);

        if (draging)
        {
            if(inputEnable)
            {
                Vector3 newPos = firstPivotPos;

                float prev_value = pos.x - firstPos.x;
                // Dragging right moves the pivot left, scaled by widthSpeed times 0.1: a 100-pixel
                // drag with widthSpeed 1 moves it by -10.
                prev_value = newPos.x - prev_value * (widthSpeed * 0.1f);

                prev_value = CheckingWall(prev_value);

                newPos.x = prev_value;

                CenterPivot.transform.position = newPos;
                prevValue = prev_value;
            }
        }
    }

    private void InputHeight(Vector2 pos)
    {
        CheckingDrag_Height(pos);

        if (draging)
        {
            if (inputEnable)
            {
                Vector3 newPos = firstPivotPos;

                float prev_value = pos.y - firstPos.y;
                // A vertical drag still moves the pivot along x, matching the x-based bounds from
                // PreCalcBounding.
                prev_value = newPos.x - prev_value * (heightSpeed * 0.1f);

                prev_value = CheckingWall(prev_value);

                newPos.x = prev_value;

                CenterPivot.transform.position = newPos;
                prevValue = prev_value;
            }
        }
    }

    private void InputFix(Vector2 pos)
    {

    }


    /// <summary>
    /// 디버그용 클릭 잠시 비활성화
    /// </summary>
    private void Test()
    {
        IsClickObject = false;
    }

    ///////////////////////
    //UnityEditor Session//
    ///////////////////////
    private void KeyboardControl()
    {
        if (Input.GetAxisRaw("Horizontal") != 0f)
        {
            if (camMoveType == CameraMoveType.Width)
                InputWidth();
            else if (camMoveType == CameraMoveType.Surround)
                InputSurround();
        }

        if (Input.GetAxis("Vertical") != 0f)
        {
            SetSpeed();
        }
    }

    private void InputWidth()
    {
        Vector3 newPos = CenterPivot.transform.position;

        float prev_value = Input.GetAxisRaw("Horizontal") * Time.deltaTime * speed;
        prev_value = newPos.x + prev_value * widthSpeed;

        prev_value = CheckingWall(prev_value);

        newPos.x = prev_value;

        CenterPivot.transform.position = newPos;
        prevValue = prev_value;
    }

    private void InputSurround()
    {
        // Keyboard rotation accumulates in tempX and is measured from firstRot, the same way touch
        // drags are.
        tempX -= Input.GetAxis("Horizontal") * Time.deltaTime * speed * 50;

        Quaternion rotVar_y = Quaternion.AngleAxis(GetPivotYAxis(tempX), camUpnDown ? Vector3.down : Vector3.up);
        
        rotVar_y = firstRot * rotVar_y;
        Vector3 convert = rotVar_y.eulerAngles;

        if (convert.y > 180)
        {
            convert.y = convert.y - 360;
        }

        // Unlike the touch version, this has no direction check, so holding a key at a limit keeps
        // wrapping.
        if (convert.y >= camRotateMax)
        {
            convert = new Vector3(convert.x, convert.y + camRotateOffset, convert.z);
        }
        else if (convert.y <= camRotateMin)
        {
            convert = new Vector3(convert.x, convert.y - camRotateOffset, convert.z);
        }
        CenterPivot.transform.rotation = Quaternion.Euler(convert);
    }

    private void SetSpeed()
    {
        // Holding the vertical axis changes the speed every frame with no limit, and it can go
        // negative.
        speed += Input.GetAxis("Vertical");
    }
}
