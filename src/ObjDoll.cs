/*
 * While the doll is being dragged, this remembers the DollDay component on the overlapped collider
 * named "Day", so other code can read currentDay on release. Overlaps are ignored while it is not
 * dragging.
 */
using UnityEngine;

public class ObjDoll : MonoBehaviour
{
    public bool IsDraging = false;
    public Doll.WeightType weight;

    public DollDay currentDay;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsDraging && collision.name == "Day")
        {
            currentDay = collision.GetComponent<DollDay>();
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (IsDraging && collision.name == "Day")
        {
            currentDay = collision.GetComponent<DollDay>();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (IsDraging && collision.name == "Day")
        {
            currentDay = null;
        }
    }
}
