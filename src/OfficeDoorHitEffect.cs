/*
 * Shows a hit animation, optionally moved to the hit position first. The object is activated
 * before Play so its animator can run, and StopAni hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfficeDoorHitEffect : MonoBehaviour
{
    public Animator animator = null;
    public Transform tr = null;

    public void ActionHitEffect(Vector3 hitPos)
    {
        tr.position = hitPos;

        gameObject.SetActive(true);

        animator.Play(0);
    }

    public void ActionHitEffect()
    {

        gameObject.SetActive(true);

        animator.Play(0);
    }

    public void StopAni()
    {
        gameObject.SetActive(false);
    }
}
