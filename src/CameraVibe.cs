using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraVibe : MonoBehaviour
{
    public Transform TargetCameraTr;
    Vector3 StartPosition = Vector3.zero;
    float OriginDuration;

    public float Power = 0.1f;
    public float Duration = 0.1f;
    public float SlowDownRate = 1f;

    bool shaking = false;

    /// <summary>
    /// A call during a shake restarts its countdown and keeps the rest position it took.
    /// </summary>
    public void ShakeCamera()
    {
        if (shaking)
        {
            Duration = OriginDuration;
            return;
        }
        shaking = true;
        Init();
        StartCoroutine(ShakingCamera());
    }

    /// <summary>
    /// The camera and its rest position are read again each time a shake starts, so Core.instance
    /// must exist then.
    /// </summary>
    void Init()
    {
        TargetCameraTr = Core.instance.input.GameCam.transform;
        StartPosition = TargetCameraTr.localPosition;
        OriginDuration = Duration;
    }

    IEnumerator ShakingCamera()
    {
        while (true)
        {
            // Each frame moves the camera to a random point within Power of its rest position.
            TargetCameraTr.localPosition = StartPosition + Random.insideUnitSphere * Power;
            // Duration counts down in place: Duration 0.1 with SlowDownRate 2 shakes for about
            // 0.05 s. It is then restored for the next shake.
            Duration -= Time.deltaTime * SlowDownRate;

            if (Duration <= 0)
            {
                TargetCameraTr.localPosition = StartPosition;
                Duration = OriginDuration;
                shaking = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
