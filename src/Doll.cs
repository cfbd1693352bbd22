/*
 * Runs a minigame of placing weighted dolls into weekday slots. Pressing a spawner creates a doll
 * of the named weight and starts dragging it. On release the doll joins the overlapped day if that
 * day accepts it; otherwise it is destroyed. Clicking a placed doll or a day removes from that
 * day, and the initialise button resets every day. The game completes when each day's answer check
 * passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Doll : MinigameBase
{
    public enum WeightType
    {
        Small,
        Medium,
        Large,
        None
    }

    public enum WeekType
    {
        Mon,
        Tue,
        Wed,
        Thu,
        Fri,
        Sat,
        Sun,
        None
    }


    [Header("Doll")]
    [SerializeField] private GameObject prefabDoll_100;
    [SerializeField] private GameObject prefabDoll_200;
    [SerializeField] private GameObject prefabDoll_400;

    [SerializeField] private DollDay[] Days;

    GameObject currentObject;

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (IsDone) return;
        HandleInput();
        if (CheckingCompleteMinigame())
        {
            CompleteMinigame();
        }
    }

    #region Init
    void Init()
    {
        currentObject = null;
        for (int i = 0; i < Days.Length; i++)
        {
            Days[i].Init();
        }
    }


    #endregion

    #region MouseManager
    /// <summary>
    /// Routes a press by object name. Btn_Initialize resets every day, a doll is taken out of its
    /// day, and a Day object has its child removed. Only a name starting with "Spawner" goes on to
    /// spawn and drag a new doll.
    /// </summary>
    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        if (target == null)
            return;

        //초기화 버튼 체크
        if (target.name == "Btn_Initialize")
        {
            Init();
            return;
        }

        var words = target.name.Split('_');

        //클릭된 녀석이 doll 인경우
        if (words[0] == "Doll" && target.GetComponent<ObjDoll>().currentDay != null)
        {
            target.GetComponent<ObjDoll>().currentDay.RemoveChild();//있는 요일칸에서 빼고
        }
        if (words[0] == "Day")
        {
            target.GetComponent<DollDay>().RemoveChild();
        }

        //클릭된 녀석이 공장에서생산 한 경우
        if (words[0] != "Spawner")
            return;


        //Target 소환
        target = SpawnDoll((WeightType)System.Enum.Parse(typeof(WeightType), words[1]));
        target.GetComponent<ObjDoll>().IsDraging = true;

        //드래그 준비
        oriPos = target.transform.position;
        offset = oriPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        mouseState = true;
    }


    protected override void OnDrag()
    {
        if (mouseState == false)
            return;
        if (target == null)
            return;

        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;

        target.transform.position = curPos;
    }

    /// <summary>
    /// The doll is kept only when it overlaps a day and that day's AddChild accepts it; in every
    /// other case the dragged object is destroyed.
    /// </summary>
    protected override void OnClickEnd()
    {
        ObjDoll targetDoll = target.GetComponent<ObjDoll>();
        if (targetDoll.currentDay != null)//현재 가지고 있는 타겟이 요일칸이랑 겹쳤을때, 
        {
            DollDay targetDay = targetDoll.currentDay;
            if (targetDay.AddChild(targetDoll))
            {
                targetDoll.IsDraging = false;
            }
            else
            {
                Destroy(target);
            }
        }
        else
        {
            Destroy(target);
        }

        PlayGameEFX("CH5_ToyDown");
        mouseState = false;
    }
    #endregion

    /// <summary>
    /// Passes only when every day's CheckingAnswer is true; Update stops calling it once IsDone is
    /// set.
    /// </summary>
    protected override bool CheckingCompleteMinigame()
    {
        if (IsDone) return false;

        for (int i = 0; i < Days.Length; i++)
        {
            if (!Days[i].CheckingAnswer())
            {
                return false;
            }
        }
        return true;
    }

    #region FUNCTION
    /// <summary>
    /// Small, Medium and Large map to the 100, 200 and 400 prefabs; any other value returns null.
    /// </summary>
    GameObject SpawnDoll(WeightType weight)
    {
        GameObject spawn = null;
        switch (weight)
        {
            case WeightType.Small:
                spawn = Instantiate(prefabDoll_100);
                break;

            case WeightType.Medium:
                spawn = Instantiate(prefabDoll_200);
                break;

            case WeightType.Large:
                spawn = Instantiate(prefabDoll_400);
                break;
        }

        return spawn;
    }
    #endregion
}
