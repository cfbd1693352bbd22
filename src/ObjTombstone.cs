/*
 * A draggable tombstone labelled with its family member. While dragged, it records the
 * ObjTombstone on the collider it overlaps. Overlapping two at once marks the overlap as double
 * and clears the target until a trigger exit resets both fields. SetPosition and SetOrderInLayer
 * let other code place and layer it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjTombstone : MonoBehaviour
{
    public TombStone.Family tombStone;
    public bool IsDraging = false;
    public Text text = null;
    SpriteRenderer spriteRenderer;
    [SerializeField]
    private Canvas textCanvas;

    private bool IsCollisionTwise = false;
    public MovingObject movingObject = null;
    public ObjTombstone currentCollision;

    private void Awake()
    {
        // The label comes from tombStone as set when the object wakes; changing tombStone later
        // does not update it.
        text.text = ConvertToString(tombStone);
        spriteRenderer = GetComponent<SpriteRenderer>();
        IsCollisionTwise = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // 현재 들고있는 것
        if (!IsDraging)
            return;

        // 충돌체가 없으면
        if (currentCollision == null)
        {
            currentCollision = collision.GetComponent<ObjTombstone>();
        }
        else
        {
            // A second enter while one target is held flags the overlap as double, which makes the
            // next stay callback drop the target.
            IsCollisionTwise = true;
        }


    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!IsDraging || IsCollisionTwise)
        {
            currentCollision = null;
        }
        else
        {
            if (currentCollision == null)
            {
                currentCollision = collision.GetComponent<ObjTombstone>();
            }
        }



    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any exit clears both fields, so after leaving one of two overlaps, the remaining one is
        // picked up again by the next stay.
        currentCollision = null;
        IsCollisionTwise = false;
    }

    public void SetPosition(Vector3 pos)
    {
        movingObject.ActionMove(transform, pos, false);
    }

    public void SetOrderInLayer(int order)
    {
        spriteRenderer.sortingOrder = order;
        // The text canvas sits one order above the sprite so the label draws over it.
        textCanvas.sortingOrder = order+1;
    }

    public string ConvertToString(TombStone.Family family)
    {
        switch (family)
        {
            case TombStone.Family.Father:
                return "Father";
            case TombStone.Family.FirstDaughter:
                return "First\nDaughter";
            case TombStone.Family.Mother:
                return "Mother";
            case TombStone.Family.SecondDaughter:
                return "Second\nDaughter";
            case TombStone.Family.Son:
                return "Son";
            default:
                return string.Empty;
        }
    }



}
