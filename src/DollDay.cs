/*
 * A day slot that accepts a doll of matching weight and reports whether its filled state matches
 * the expected answer.
 */
using UnityEngine;

public class DollDay : MonoBehaviour
{
    public Doll.WeightType weight;
    public Doll.WeekType week;

    [SerializeField]
    bool answer;

    public GameObject child;
    public bool IsOn;

    public void Init()
    {
        // Resetting destroys the held doll object rather than moving it anywhere.
        if (IsOn) Destroy(child);
        IsOn = false;
    }

    /// <summary>
    /// 답이 맞으면 true 아니면 false
    /// </summary>
    public bool AddChild(ObjDoll doll)
    {
        // Rejects an occupied slot or a doll whose weight differs. The week field is not compared
        // here.
        if (IsOn) return false;
        if (doll.weight != weight) return false;
        child = doll.gameObject;
        child.transform.parent = this.transform;
        child.transform.localPosition = Vector3.zero;
        IsOn = true;

        return true;
    }

    public void RemoveChild()
    {
        if (!IsOn) return;

        Destroy(child);
        IsOn = false;
    }

    public bool CheckingAnswer()
    {
        // True when the slot is filled and should be filled, or empty and should be empty.
        return answer == IsOn;
    }
}
