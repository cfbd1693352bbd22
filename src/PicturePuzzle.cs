/*
 * Runs a frame-placing puzzle in which the player drags the topmost Frame sprite, and on release
 * the frame's own script decides whether it is in the right spot. A correct frame snaps to the
 * position stored under its target name, takes that sorting order and is renamed done, which stops
 * it from being picked again. After four placements all frames hide, the letter shows and the step
 * moves to End, where EndProcess calls CompleteMinigame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PicturePuzzle : MinigameBase
{
    [System.Serializable]
    public struct pos
    {
        public string posName;
        public int orderInLayer;
        public Vector3 position;
    }

    /// <summary>
    /// position is built in Awake from posData, keyed by posName. A repeated name makes
    /// Dictionary.Add throw.
    /// </summary>
    [Header("PicturePuzzle")]
    private Dictionary<string, pos> position = new Dictionary<string, pos>();
    public pos[] posData = new pos[4];
    public GameObject[] Frames;

    public enum PicturePuzzleStep
    {
        Start,
        GameFlow,
        End,
    }

    PicturePuzzleStep GameProcess;

    public int count = 0;

    public GameObject letter;

    void Awake()
    {
        for (int i = 0; i < posData.Length; ++i)
        {
            position.Add(posData[i].posName, posData[i]);
        }
    }

    // Update is called once per frame
    protected void Update()
    {
        ProcessUpdate();
    }

    void ProcessUpdate()
    {
        switch (GameProcess)
        {
            case PicturePuzzleStep.Start:
                // DelayStart -> Start 상태에서 아무런 동작 없이 바로 진행하도록 수정함.
                GameProcess = PicturePuzzleStep.GameFlow;
                break;
            case PicturePuzzleStep.GameFlow:
                GameFlowProcess();
                break;
            case PicturePuzzleStep.End:
                EndProcess();
                break;
        }
    }

    void GameFlowProcess()
    {
        HandleInput();
    }

    void EndProcess()
    {
        if (!IsDone)
        {
            CompleteMinigame();            
        }
    }

    bool CheckingComplete()
    {
        // count above 3 means four correct placements.
        return count > 3;
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);
        mouseState = true;

        if (null != target)
        {
            string[] part = target.name.Split('_');
            
            if (part[0] == "Frame")
            {
                // offset keeps the grab point under the cursor, so the frame does not jump to the
                // mouse when dragging starts.
                oriPos = target.transform.position;

                offset = oriPos - Camera.main.ScreenToWorldPoint
                    (
                    new Vector3
                    (
                    Input.mousePosition.x
                    , Input.mousePosition.y
                    , -Camera.main.transform.position.z
                    )
                    );

                // Order 20 draws the dragged frame above the others until a correct drop sets its
                // final order. A wrong drop leaves the frame where it was released, still at order
                // 20.
                target.GetComponent<PicturePuzzleFrame>().SetSortingOrder(20);
            }
            else
                target = null;

        }
    }

    protected override void OnDrag()
    {
        if (!mouseState || target == null) return;

        Vector3 curMousePos = new Vector3(
            Input.mousePosition.x
            , Input.mousePosition.y
            , -Camera.main.transform.position.z
            );

        curPos = Camera.main.ScreenToWorldPoint(curMousePos) + offset;
        target.transform.position = curPos;
    }    

    protected override void OnClickEnd() // 마우스 버튼(손)이 화면에서 땜
    {
        if (null != target)
        {            
            PicturePuzzleFrame script = target.GetComponent<PicturePuzzleFrame>();

            if (script.CheckingCorrectPos())
            {                
                // position is indexed by the frame script's target name, which must be one of the
                // posName keys.
                target.transform.position = position[script.target].position;
                script.SetSortingOrder(position[script.target].orderInLayer);

                target.gameObject.name = "done";

                ++count;

                if (CheckingComplete())
                {
                    foreach (GameObject frame in Frames)
                    {
                        frame.SetActive(false);
                    }
                    letter.SetActive(true);

                    // Advances GameFlow to End, so the next Update calls EndProcess.
                    ++GameProcess;
                }
            }
        }

        mouseState = false;
    }
        
    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;
        
        Vector3 rayVec = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D[] hitResult = Physics2D.RaycastAll(rayVec, Vector2.zero, 0);
        
        // Starting at -1 lets order 0 win. Colliders without a SpriteRenderer are skipped, and so
        // are colliders whose name's first underscore-separated part is not Frame, which includes
        // frames renamed done.
        int maxOrder = -1;

        foreach(RaycastHit2D hitObj in hitResult)
        {
            if (hitObj.collider.gameObject.GetComponent<SpriteRenderer>() == null)
                continue;

            string[] part = hitObj.collider.name.Split('_');

            if (part[0] != "Frame")
                continue;

            int curOrder = hitObj.collider.gameObject.GetComponent<SpriteRenderer>().sortingOrder;

            if(curOrder > maxOrder)
            {
                target = hitObj.collider.gameObject;
                maxOrder = curOrder;
            }
        }

        return target;
    }
}
