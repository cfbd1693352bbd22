using UnityEngine;

/// <summary>
/// A touch mark: shown at the touched point, then hidden again after showTime.
/// </summary>
public class MousePointer : MonoBehaviour
{
    public float showTime = 0.5f;

    public void ShowPointer(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
        CancelInvoke();
        Invoke("HidePointer", showTime);
    }

    void HidePointer()
    {
        gameObject.SetActive(false);
    }
}
