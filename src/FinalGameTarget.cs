/*
 * Draggable memo that uses 2D triggers to track which FinalGameBox it is over. SetBefore then
 * parents it to that box and moves it to the box's centre. Start registers it with its starting
 * box. While dragging, entering a second trigger sets IsCollisionTwise, and OnTriggerStay then
 * keeps current null until an exit clears the flag.
 */
using UnityEngine;

public class FinalGameTarget : MonoBehaviour
{
    public enum Order
    {
        basic = 20,
        moving = 25,
    }
    public MovingObject movingObject;
    public int Number = -1;

    public bool IsDraging;
    public bool IsCollisionTwise;

    public FinalGameBox before;
    public FinalGameBox current;

    public SpriteRenderer spriteRenderer;

    void Start()
    {
        IsDraging = false;
        IsCollisionTwise = false;
        spriteRenderer = GetComponent<SpriteRenderer>();
        current = null;
        // Registers with the starting box. The SetBefore call that follows returns at once,
        // because current was just set to null.
        if (before.SetBefore(this))
        {
            SetBefore();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsDraging == false) return;
        if (collision.name == "Memo") return;
        if(current == null)
        {
            // A trigger without a FinalGameBox gives null here, so current stays unset.
            current = collision.GetComponent<FinalGameBox>();
        }
        else
        {
            IsCollisionTwise = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (IsDraging == false || IsCollisionTwise == true)
        {
            current = null;
            return;
        }
        if(current == null)
        {
            current = collision.GetComponent<FinalGameBox>();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Any exit clears both fields, even one from a single box of an overlapping pair, so the
        // next OnTriggerStay picks current again.
        current = null;
        IsCollisionTwise = false;
    }

    public void SetBefore()
    {
        if (current == null) return;
        this.gameObject.transform.SetParent(current.transform);
        movingObject.ActionMove(this.gameObject.transform, Vector3.zero, true);
        current.currentMemo = this;
        // The old box is emptied unless its changing flag is set. After that, before points to the
        // new box.
        if (before != null && !before.changing)
        {
            before.Init();
        }
        before = current;
    }

    public void SetOrderInLayer(Order order)
    {
        // The Order values are the sorting orders themselves: 20 at rest and 25 while moving.
        spriteRenderer.sortingOrder = (int)order;
    }
}
