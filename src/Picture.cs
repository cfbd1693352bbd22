/*
 * Runs a spot-the-point puzzle. Every click leaves a mark and counts, and clicks on objects named
 * point check that point. After as many clicks as there are points, the puzzle completes if every
 * point is checked; otherwise, after 0.2 seconds, all marks are removed and the points reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Picture : MinigameBase
{
    [Header("Picture")]
    public PicturePoint[] correctObjects;
    public GameObject prefabCorrectMark;
    public Transform transMark;

    Stack<GameObject> marks;
    int count;

    // Use this for initialization
    void Start()
    {        
        Init();
    }

    void Init()
    {
        SetBackBtnActive(true);

        for(int i = 0; i < correctObjects.Length; ++i)
        {
            correctObjects[i].Initialize();
        }

        count = 0;
        marks = new Stack<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsDone) return;

        HandleInput();
    }
    
    protected override void OnClickStart()
    {
        oriPos = Input.mousePosition;
        target = GetClickedObject(oriPos);

        if(target != null && target.name == "point")
        {
            target.GetComponent<PicturePoint>().CheckPoint();
        }
        

        oriPos = Camera.main.ScreenToWorldPoint(oriPos);
        oriPos = new Vector3(oriPos.x, oriPos.y, 0);
        // The mark is placed at the click in world space with z set to 0, and kept on the stack so
        // the reset can remove it.
        marks.Push(Instantiate(prefabCorrectMark, oriPos, Quaternion.identity, transMark));

        // 소리 추가 [CH5_CheckPen]
        PlayGameEFX("CH5_CheckPen");

        ++count;
        
        // count counts every click, hit or not, so a miss uses up one of the attempts.
        if (count >= correctObjects.Length)
        {       
            if(CheckingCompleteMinigame())
            {
                CompleteMinigame();
            }
            else
            {   
                Invoke("Destroy", 0.2f);
            }
        }
    }

    void Destroy()
    {
        while (count > 0)
        {
            Destroy(marks.Pop());
            --count;
        }

        Init();
    }

    protected override bool CheckingCompleteMinigame()
    {
        for(int i = 0; i < correctObjects.Length; ++i)
        {
            if (!correctObjects[i].IsCheckedPoint())
                return false;
        }

        return true;
    }


}
