/*
 * Flower pot that reads its number from its object name, raises its sorting order while dragged
 * and restores it afterwards.
 */
using UnityEngine;

public class FlowerMagicSquarePot : MonoBehaviour
{
    public Transform trans;
    public SpriteRenderer render;

    public int numFlower;
    public int currentOrder = -1;

    MovingObject movingObject;

    public void Init(MovingObject moving)
    {
        movingObject = moving;
        currentOrder = render.sortingOrder;
        // Takes the third underscore-separated part and adds one, so a name like A_B_0 gives
        // numFlower 1.
        numFlower = System.Convert.ToInt32(this.gameObject.name.Split('_')[2]);
        numFlower++;
    }

    /// <summary>
    /// Needs Init to have run first, since movingObject is set only there.
    /// </summary>
    public void SetBeforePos(int order, Vector3 pos)
    {
        currentOrder = order;
        render.sortingOrder = currentOrder;

        movingObject.ActionMove(trans, pos, false);
    }

    /// <summary>
    /// Saves the current order before forcing 30, so OnDragEnd can put it back.
    /// </summary>
    public void OnDragStart()
    {
        currentOrder = render.sortingOrder;
        render.sortingOrder = 30;
    }

    public void OnDragEnd()
    {
        render.sortingOrder = currentOrder;
    }
}
