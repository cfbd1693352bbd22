/*
 * Lets the player drag objects named "Memo" between FinalGameBox slots, and finishes once every
 * box holds its expected memo. Update hands input to HandleInput, which sends a press to
 * OnClickStart and a release to OnClickEnd, and moves the held memo in OnDrag while mouseState is
 * set. target, oriPos and offset carry the drag between these calls. A drop either settles into
 * the box under the memo, swaps with that box's occupant through ChangeTargets, or animates back.
 */
using UnityEngine;

public class FinalGame : MinigameBase
{
    [Header("FinalGame")]
    public FinalGameBox[] boxs;
    public MovingObject movingObject;


    void Update()
    {
        HandleInput();
    }

    protected override void HandleInput()
    {
        if (IsDone)
            return;

        if (Input.GetMouseButtonDown(0) && mouseState == false)
        {
            OnClickStart();
        }
        else if (Input.GetMouseButtonUp(0) && mouseState == true)
        {
            OnClickEnd();
        }

        OnDrag();
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null)
            return;

        if (target.name != "Memo")
        {
            target = null;
            return;
        }

        oriPos = target.transform.position;

        // A z of minus the camera's z gives the point at world z = 0 when the camera sits at
        // negative z looking along +z. Storing the gap keeps the grab point under the cursor
        // instead of snapping the pivot to it.
        offset = oriPos - sceneCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -sceneCam.transform.position.z));

        target.GetComponent<FinalGameTarget>().SetOrderInLayer(FinalGameTarget.Order.moving);
        target.GetComponent<FinalGameTarget>().IsDraging = true;

        mouseState = true;
    }

    protected override void OnDrag()
    {
        if (!mouseState)
            return;

        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -sceneCam.transform.position.z);
        curPos = sceneCam.ScreenToWorldPoint(mousePos) + offset;
        target.transform.position = curPos;
    }

    protected override void OnClickEnd()
    {
        FinalGameTarget targetScript = target.GetComponent<FinalGameTarget>();

        if (targetScript.current != null)
        {
            if (targetScript.current.SetChild(targetScript) == true)
            {
                targetScript.SetBefore();
                targetScript.SetOrderInLayer(FinalGameTarget.Order.basic);
            }
            else if (targetScript.current.havingMemo == true && targetScript.before.abletoAdd == true && targetScript.current.abletoAdd == true)
            {
                ChangeTargets(targetScript);
                targetScript.SetOrderInLayer(FinalGameTarget.Order.basic);
            }
            else
            {
                targetScript.SetOrderInLayer(FinalGameTarget.Order.basic);
                movingObject.ActionMove(target.transform, oriPos, false);
            }

            // Runs after any drop onto a box, even one that sent the memo back; on success it
            // returns before IsDraging, mouseState and target are reset.
            if (CheckingCompleteMinigame() == true)
            {
                CompleteMinigame();
                return;
            }
        }
        else
        {
            targetScript.SetOrderInLayer(FinalGameTarget.Order.basic);
            movingObject.ActionMove(target.transform, oriPos, false);
        }

        targetScript.IsDraging = false;
        mouseState = false;
        target = null;
    }

    protected override bool CheckingCompleteMinigame()
    {
        for (int i = 0; i < boxs.Length; i++)
        {
            if (boxs[i].havingMemo == false)
                return false;

            if (boxs[i].numCurrentMemo != boxs[i].targetNum)
                return false;
        }
        
        return true;
    }

    protected override GameObject GetClickedObject(Vector3 mousePos)
    {
        target = null;

        Vector3 mouseWorldPos = sceneCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -sceneCam.transform.position.z));

        RaycastHit2D[] hits;
        // A zero direction with zero distance turns the cast into a point test at the cursor. The
        // first hit named Memo wins, whatever its draw order.
        hits = Physics2D.RaycastAll(mouseWorldPos, Vector2.zero, 0);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.name == "Memo")
            {
                return hits[i].collider.gameObject;
            }
        }

        return null;
    }

    public void ChangeTargets(FinalGameTarget script)
    {
        // occupant is read before either box changes, so the displaced memo can still be handed to
        // the dragged memo's old box once both boxes are emptied and refilled.
        FinalGameBox before = script.before;
        FinalGameTarget occupant = script.current.currentMemo;

        script.current.havingMemo = false;

        if (script.current.SetChild(script) == true)
            script.SetBefore();

        before.havingMemo = false;

        if (before.SetChild(occupant) == true)
        {
            occupant.current = before;
            occupant.SetBefore();
        }

        before.changing = false;
        script.current.changing = false;
    }
}
