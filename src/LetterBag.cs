/*
 * Runs three rounds of a ring puzzle: numbered knots sit in holes spaced evenly on a circle and
 * must be dragged until, read around the ring after knot 0, they run in order. Update drives
 * GameProcess through the steps. Each Setting step builds its round's holes and knots, then moves
 * to its play step. A play step handles input until a drop solves the round and advances
 * GameProcess; End completes the minigame. DrawLine redraws a closed line through the knots every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LetterBag : MinigameBase
{
    [Header("LetterBag")]
    public TextMesh CounterText;
    public GameObject prefabKnotHole;
    public GameObject prefabKnot;
    public Transform currentStage;

    private List<LetterBagKnotHole> currentKnotHoles;
    private List<LetterBagKnot> currentKnots;

    public LineRenderer currentLineRenderer;

    /// <summary>
    /// Starts at Stage0Setting, the enum's first value, so the first Update builds round one.
    /// </summary>
    private LetterBagStep GameProcess;
    public MovingObject movingObject;

    public enum LetterBagStep
    {
        Stage0Setting, Stage0,
        Stage1Setting, Stage1,
        Stage2Setting, Stage2,
        End,
    }

    private void InitStageSetting()
    {
        CounterText.text = string.Empty;
        currentKnotHoles = new List<LetterBagKnotHole>();
        currentKnots = new List<LetterBagKnot>();
        currentLineRenderer.positionCount = 0;
    }

    protected void Update()
    {
        // The step update must run first: on the first frame it creates the lists and knots that
        // DrawLine reads, including currentKnots[0].
        LetterBagProcessUpdate();
        DrawLine();
    }

    private void LetterBagProcessUpdate()
    {
        switch (GameProcess)
        {
            case LetterBagStep.Stage0Setting:

                InitStageSetting();
                // Entry i is the hole for knot i. Here five holes get knots 0–3 in holes 1, 2, 4
                // and 3, leaving hole 0 empty.
                SetStage(5, new int[] { 1, 2, 4, 3 });
                CounterText.text = "1/3";
                GameProcess = LetterBagStep.Stage0;

                break;
            case LetterBagStep.Stage0:

                GameFlowProcess();

                break;
            case LetterBagStep.Stage1Setting:

                SetStage(8, new int[] { 1, 3, 6, 4, 2, 5, 7 });
                CounterText.text = "2/3";
                GameProcess = LetterBagStep.Stage1;

                break;
            case LetterBagStep.Stage1:
                GameFlowProcess();

                break;
            case LetterBagStep.Stage2Setting:

                SetStage(10, new int[] { 1, 4, 7, 2, 8, 3, 6, 9, 5 });
                CounterText.text = "3/3";
                GameProcess = LetterBagStep.Stage2;

                break;
            case LetterBagStep.Stage2:
                GameFlowProcess();

                break;
            case LetterBagStep.End:

                EndProcess();

                break;
            default:
                break;
        }
    }

    private void DrawLine()
    {
        // One extra point repeats knot 0's position to close the loop.
        currentLineRenderer.positionCount = currentKnots.Count+1;

        for (int i = 0; i < currentKnots.Count; i++)
        {
            currentLineRenderer.SetPosition(i, currentKnots[i].transform.position);
        }

        currentLineRenderer.SetPosition(currentKnots.Count, currentKnots[0].transform.position);
    }

    private void GameFlowProcess()
    {
        HandleInput();
    }

    private void EndProcess()
    {
        if (!IsDone)
            CompleteMinigame();
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null)
            return;

        if (currentKnots.Contains(target.GetComponent<LetterBagKnot>()))
        {
            oriPos = target.transform.position;
            offset = oriPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            target.GetComponent<LetterBagKnot>().IsDraging = true;
            mouseState = true;
        }
        else
        {
            target = null;
        }
    }

    protected override void OnDrag()
    {
        if (!mouseState || target == null)
            return;

        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        curPos = Camera.main.ScreenToWorldPoint(mousePos) + offset;
        target.transform.position = curPos;
    }

    protected override void OnClickEnd()
    {
        LetterBagKnot knot = target.GetComponent<LetterBagKnot>();
        LetterBagKnotHole before = target.transform.parent.GetComponent<LetterBagKnotHole>();

        if (knot.IsOnKnotHole)
        {
            LetterBagKnotHole current = knot.colliderObject.GetComponent<LetterBagKnotHole>();

            if (current.CheckingEmpty())
            {
                target.transform.SetParent(knot.colliderObject.transform);
                current.SetChildKnot(knot.Num);
                before.SetEmpty();

                if (CheckingStageComplete())
                {
                    // Relies on declaration order: Stage0 + 1 is Stage1Setting, and Stage2 + 1 is
                    // End.
                    GameProcess = (LetterBagStep)((int)GameProcess + 1);

                    target.GetComponent<LetterBagKnot>().IsDraging = false;
                    mouseState = false;
                    return;
                }
            }
        }

        // Reached after a refused drop and after an accepted drop that leaves the round unsolved;
        // in the accepted case target is already parented to its new hole.
        movingObject.ActionMove(target.transform, Vector3.zero, true);

        target.GetComponent<LetterBagKnot>().IsDraging = false;
        mouseState = false;
    }

    private bool CheckingStageComplete()
    {
        // Walks the holes in ring order, skipping empty ones. It collects the knot numbers after
        // knot 0 and then appends those before it. In round one's opening layout, holes 2–4 hold
        // knots 1, 3 and 2, which gives [1, 3, 2]; this fails because 2 < 3.
        List<int> beforeKnot0 = new List<int>();
        List<int> afterKnot0 = new List<int>();

        bool isFirst = true;

        for (int i = 0; i < currentKnotHoles.Count; i++)
        {
            if (currentKnotHoles[i].childKnot == -1)
                continue;

            if (currentKnotHoles[i].childKnot == 0)
            {
                isFirst = false;
            }
            else
            {
                if (isFirst)
                    beforeKnot0.Add(currentKnotHoles[i].childKnot);
                else
                    afterKnot0.Add(currentKnotHoles[i].childKnot);
            }
        }
        
        for (int i = 0; i < beforeKnot0.Count; i++)
        {
            afterKnot0.Add(beforeKnot0[i]);
        }

        // Reads afterKnot0[0], so at least one knot other than 0 must be placed.
        int check = afterKnot0[0];

        // If the sequence starts with 1 it must not decrease; otherwise it must not increase, so
        // [3, 2, 1] also passes.
        if (afterKnot0[0] == 1)
        {
            for (int i = 1; i < afterKnot0.Count; i++)
            {
                if (afterKnot0[i] < check)
                    return false;

                check = afterKnot0[i];
            }
        }
        else
        {
            for (int i = 1; i < afterKnot0.Count; i++)
            {
                if (afterKnot0[i] > check)
                    return false;

                check = afterKnot0[i];
            }
        }

        return true;
    }

    public void SetStage(int count, int[] orderKnot)
    {
        InitStage();
        CreateKnotHoles(count);
        SetKnotOnKnotHoles(orderKnot);
        DrawLine();
    }

    private void InitStage()
    {
        for (int i = 0; i < currentKnotHoles.Count; i++)
        {
            currentKnotHoles[i].Delete();
        }

        currentKnotHoles.Clear();
        currentKnots.Clear();
    }

    private void CreateKnotHoles(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            float angle = CalculateAngle(count, i);
            GameObject knotHole = Instantiate(prefabKnotHole, CalculatePosOnCircleCircumference(Vector3.zero, 2.9f, angle), Quaternion.identity, currentStage);
            knotHole.name = "KnotHole_" + i;

            currentKnotHoles.Add(knotHole.GetComponent<LetterBagKnotHole>());
        }
    }

    private Vector3 CalculatePosOnCircleCircumference(Vector3 Origin, float radius, float angle)
    {
        return new Vector3(Origin.x + Mathf.Cos(angle) * radius, Origin.y + Mathf.Sin(angle) * radius);
    }

    private float CalculateAngle(int count, int index)
    {
        // Spaces holes 360/count degrees apart from the top: with five holes, index 1 sits at 90 +
        // 72 = 162 degrees.
        float angle = 2.0f * Mathf.PI / count;
        angle *= index;
        angle += Mathf.PI / 2.0f;

        return angle;
    }

    private void SetKnotOnKnotHoles(int[] orderKnot)
    {
        for (int i = 0; i < orderKnot.Length; i++)
        {
            LetterBagKnotHole currentHole = currentKnotHoles[orderKnot[i]];
            GameObject currentKnot = Instantiate(prefabKnot, currentHole.transform);
            currentKnot.name = "Knot_" + i;

            // The number is stored on both hole and knot, because CheckingStageComplete reads it
            // from the holes.
            currentHole.SetChildKnot(i);
            currentKnot.GetComponent<LetterBagKnot>().SetKnotNum(i);

            currentKnots.Add(currentKnot.GetComponent<LetterBagKnot>());
        }
    }
}
