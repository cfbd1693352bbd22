using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base for minigames. It routes mouse press, drag and release, does the hit test, and on
/// completion saves and plays the follow-up event.
/// </summary>
public class MinigameBase : MonoBehaviour
{
    [Header("Base")]
    public Camera sceneCam;         //현재 미니게임을 담당하는 카메라
    public GameObject camPivot;     //옵션
    public CameraMoveType camMoveType;

    [Space]
    public bool IsDone;          //미니게임이 완료되었는지에 대한 확인
    public bool afterAction;     //미니게임 완료 시 실행하는 플로우 체크
    public string endEvent;       //미니게임 완료 시 실행하는 FlowManager event Name

    public bool havingSameZoom;
    public string nameSameZoom;

    public bool NoBackBtn;

    protected GameObject target;
    protected Vector3 oriPos, curPos;
    protected Vector3 offset;
    protected bool mouseState;

    protected HRManager HR { get { return HRManager.instance; } }

    protected void OnEnable()
    {
        if(NoBackBtn)
        {
            SetBackBtnActive(false);
        }
    }

    #region Checking Minigame
    protected virtual bool CheckingCompleteMinigame()
    {
        /**
         * 미니게임 완료 조건을 확인하는 함수
         * 필요할 때 오버라이딩해서 사용
         * Public 함수로 사용할 경우 명확한 조건을 확인하기 위해 사용
         * true 반환 시 미니게임 클리어
         * false 반환 시 미니게임 미완 - false 반환시 클리어 안 할시 루트 새서 못 넘어감. 조심 
         */
        return true;
    }
    #endregion

    #region Setting Progress
    protected virtual void CompleteMinigame()
    {
        /**
         * 미니게임 클리어 시 실행하는 함수
         * 저장 여부 변경
         * 클리어 여부 변경
         * 필요에 따라 해당 해당 액션 플레이 혹은 액션코드 호출
         */
        IsDone = true;
        // Progress is recorded under the GameObject name, so renaming the object changes which
        // save entry is marked.
        AutoSave(this.gameObject.name);
        if (null != Core.instance)
        {
            // Saves straight after marking, so completion is kept even if the game closes right
            // away.
            Core.instance.ASM.SaveManually();
        }
        AfterAction();
    }

    protected virtual void AfterAction()
    {
        // Without afterAction set, endEvent is never played.
        if (false == afterAction)
            return;

        HR.MEI.PlayMutiAction(endEvent, string.Empty);
    }
    #endregion

    #region Click Event (Mouse)
    protected virtual void HandleInput()
    {
        if (IsDone)
            return;

        // A press over UI is ignored so buttons on top do not start a drag. A release is handled
        // only if a press started one.
        if (Input.GetMouseButtonDown(0) && mouseState == false && !CheckingTouchUI())
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState == true)
        {
            OnClickEnd();
        }
        // OnDrag runs every frame, including press and release frames. Overrides must return early
        // when mouseState is false.
        OnDrag();
    }

    protected virtual bool CheckingTouchUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }


    protected virtual void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        mouseState = true;
        oriPos = Input.mousePosition;
    }

    protected virtual void OnClickEnd()
    {
        mouseState = false;
    }

    protected virtual void OnDrag()
    {
        if (mouseState == false)
            return;
    }

    protected virtual GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        RaycastHit hit;
        Ray ray = sceneCam.ScreenPointToRay(mousePos);
        // Tries 3D physics first, then a 2D point test at the cursor's world position. A miss in
        // both returns null.
        Physics.Raycast(ray, out hit, Mathf.Infinity);
        try
        {
            target = hit.collider.gameObject;
        }
        catch (System.NullReferenceException)
        {
            var mP = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));
            RaycastHit2D hit2D = Physics2D.Raycast(mP, Vector2.zero, 0f);
            try
            {
                target = hit2D.collider.gameObject;
            }
            catch (System.NullReferenceException)
            {
                return null;
            }
        }
        return target;
    }
    #endregion

    #region Common about HR
    //개인 상호작용 함수 Utility
    protected void SetBackBtnActive(bool set)
    {
        if (InGameUI.instance == null)
            return;
        InGameUI.instance.SetActiveBtnBackFromMinigame(set);
    }

    protected void Dialogue(string target)
    {
        if (HRManager.instance == null) return;
        HRManager.instance.PlayAction(ActionEventType.Dialogue.ToString(), target);
    }

    protected void Info(string target)
    {
        if (HRManager.instance == null) return;
        HRManager.instance.PlayAction(ActionEventType.Information.ToString(), target);
    }

    protected void AutoSave(string target)
    {
        if (Core.instance == null)
            return;
        Core.instance.ASM.ChangeDataMiniGame(target, true);
    }

    protected void PlayGameEFX(string efxFileName)
    {
        if (SoundManager.instance == null)
            return;

        AudioClip clip = null;
        // The sound plays only when a clip of that name is found.
        if(Core.instance.SRM.GetAudioData(efxFileName, out clip))
        { 
            SoundManager.instance.PlayGameEFX(clip);
        }
    }
    #endregion
}
