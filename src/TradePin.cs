/*
 * While dragged, records the parent name of the collider it overlaps and clears it on exit.
 * Colliders whose name's part before the first underscore is "Pin" are ignored, so other pins
 * never set or clear the target.
 */
using UnityEngine;

public class TradePin : MonoBehaviour
{
    public int Expenses = 0;
    public bool IsDraging = false;
    public string tradeObject = string.Empty;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!IsDraging || collision.name.Split(new char[] { '_' })[0] == "Pin")
            return;

        tradeObject = collision.transform.parent.name;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!IsDraging || collision.name.Split(new char[] { '_' })[0] == "Pin")
            return;

        tradeObject = collision.transform.parent.name;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!IsDraging || collision.name.Split(new char[] { '_' })[0] == "Pin")
            return;

        tradeObject = string.Empty;
    }
}
