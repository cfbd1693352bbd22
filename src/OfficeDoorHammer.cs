/*
 * While touching something, starts the door's SmashingNail coroutine at the first contact point;
 * clearing AbleToSmashing first keeps it to one start.
 */
using UnityEngine;

public class OfficeDoorHammer : MonoBehaviour
{
    public OfficeDoor script = null;

    private void OnCollisionStay(Collision collision)
    {
        if (!script.AbleToSmashing)
            return;

        script.AbleToSmashing = false;
        StartCoroutine(script.SmashingNail(collision.contacts[0].point));
    }
}
