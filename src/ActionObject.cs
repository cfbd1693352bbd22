/*
 * Slides an object once from where it starts by moveOffset over moveTime seconds, in world space
 * or, when isLocal is set, in local space. Awake records the origin, speed and direction. Action
 * raises the flag that Update checks every frame and turns off in-game picking while the slide
 * runs. Once a step would carry it past the offset, ActionDone snaps the object onto origin plus
 * moveOffset and sets doneAction, and Update then turns picking back on and calls the multi-action
 * progress hook. ReverseAction puts it back at origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionObject : MonoBehaviour
{
    /// <summary>
    /// Chooses between position and localPosition both in Awake and on every move, so it must be
    /// set before Awake; changing it later mixes an origin taken in one space with moves in the
    /// other.
    /// </summary>
    public bool isLocal;

    bool action;
    public bool doneAction;
    float speed;

    public Vector3 moveOffset = Vector3.zero;
    public float moveTime = 1;
    Vector3 origin = Vector3.zero;
    Vector3 moveDirection = Vector3.zero;

    private void Awake()
    {
        if (!isLocal)
        {
            origin = transform.position;
            action = false;
            // Speed is in units per second: for example, moveOffset (0, 3, 0) with moveTime 1.5
            // gives 3 / 1.5 = 2.
            speed = (Vector3.Distance(moveOffset, Vector3.zero)) / moveTime;
            moveDirection = (transform.position + moveOffset - transform.position).normalized;
            moveDirection = moveOffset.normalized;
        }
        else
        {
            origin = transform.localPosition;
            action = false;
            speed = (Vector3.Distance(moveOffset, Vector3.zero)) / moveTime;
            moveDirection = (transform.localPosition + moveOffset - transform.localPosition).normalized;
            moveDirection = moveOffset.normalized;
        }
    }

    // Call this method for start action
    public void Action()
    {
        action = true;

        // Picking stays off until the slide ends or ReverseAction interrupts it.
        if (Core.instance != null)
        {
            Core.instance.input.InGamePickingSet(false);
        }
    }

    public void ActionDone()
    {
        if (!isLocal)
        {
            transform.position = origin + moveOffset;
        }
        else
        {
            transform.localPosition = origin + moveOffset;
        }
        action = false; doneAction = true;
    }

    private void Update()
    {
        if (!action)
            return;

        Vector3 newPos = new Vector3();

        if (!isLocal)
            newPos = transform.position;
        else
            newPos = transform.localPosition;

        newPos += speed * moveDirection * Time.deltaTime;

        // Compares squared lengths and stops once the next step would lie farther from origin than
        // the offset. With an offset of length 2 the limit is 4, so a step reaching 2.03 (4.12)
        // ends the slide.
        if (moveOffset.sqrMagnitude - (newPos - origin).sqrMagnitude < 0)
        {

            if (!isLocal)
                newPos = transform.position + moveOffset;
            else
                newPos = transform.localPosition + moveOffset;

            // ActionDone places the object exactly at origin plus moveOffset and clears action, so
            // later frames return at the top.
            ActionDone();

            if (Core.instance != null)
            {
                HRManager.instance.MakeMultiactionProgressable();
                Core.instance.input.InGamePickingSet(true);
            }


            return;
        }
        else
        {
            if (!isLocal)
                transform.position = newPos;
            else
                transform.localPosition = newPos;
        }
    }

    /// <summary>
    /// Jumps straight back to origin and clears both flags, which also stops a slide in progress
    /// and turns picking back on as its arrival would.
    /// </summary>
    public void ReverseAction()
    {
        Debug.Log("hihihihiihih3");
        if (action && Core.instance != null)
        {
            Core.instance.input.InGamePickingSet(true);
        }
        if (!isLocal)
        {
            transform.position = origin;
        }
        else
        {
            transform.localPosition = origin;
        }
        doneAction = false;
        action = false;
    }

    IEnumerator ReverseMoveCoroutine()
    {
        // Steps once per frame end while action is set. When the squared distance from origin
        // passes that of the offset, it places the object at origin minus moveOffset, clears
        // action and sets doneAction.
        while (action)
        {
            Vector3 newPos = new Vector3();
            if (!isLocal)
            {
                newPos = transform.position;
            }
            else
            {
                newPos = transform.localPosition;
            }
            newPos += speed * moveDirection * Time.deltaTime;

            if ((-moveOffset).sqrMagnitude - (newPos - origin).sqrMagnitude < 0)
            {
                if (!isLocal)
                {
                    newPos = transform.position - moveOffset;
                }
                else
                {
                    newPos = transform.localPosition - moveOffset;
                }

                if (!isLocal)
                {
                    transform.position = origin - moveOffset;
                }
                else
                {
                    transform.localPosition = origin - moveOffset;
                }

                action = false;
                doneAction = true;

                if (Core.instance != null)
                {
                    HRManager.instance.MakeMultiactionProgressable();
                    Core.instance.input.InGamePickingSet(true);
                }
            }
            else
            {
                if (!isLocal)
                    transform.position = newPos;
                else
                    transform.localPosition = newPos;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
