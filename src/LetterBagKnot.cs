using UnityEngine;

public class LetterBagKnot : MonoBehaviour
{
    public bool IsOnKnotHole;
    public bool IsDraging;
    public GameObject colliderObject;

    /// <summary>
    /// -1 means no number has been assigned yet.
    /// </summary>
    public int Num = -1;

    public void SetKnotNum(int num)
    {
        Num = num;
    }

    void OnTriggerEnter(Collider other)
    {
        if (IsDraging == false) return;
        // Only the part of the name before the first underscore is compared, so "KnotHole_3"
        // counts as a hole.
        string prefix = other.gameObject.name.Split('_')[0];
        if(prefix == "KnotHole")
        {
            IsOnKnotHole = true;
            colliderObject = other.gameObject;
        }
    }

    void OnTriggerStay(Collider other)
    {
        // After release, the next stay event drops the hole link, so an old contact is not used
        // later.
        if(IsDraging == false)
        {
            IsOnKnotHole = false;
            colliderObject = null;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the hole it picked up drops the link, so a knot let go away from it is not put
        // there.
        if (other.gameObject == colliderObject)
        {
            IsOnKnotHole = false;
            colliderObject = null;
        }
    }
}
