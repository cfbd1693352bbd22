/*
 * Shakes this object sideways around its starting local position for a while, then puts it back
 * and lets a pending multi-action continue.
 */
using System.Collections;
using UnityEngine;

public class ShakeObject : MonoBehaviour {

    Transform trans;

    Vector3 StartPosition = Vector3.zero;

    float OriginDuration;
    public float Power = 0.1f;
    public float Duration = 0.1f;
    public float SlowDownRate = 1.0f;
    public float RandomTime = 0.1f;

    bool IsLeft = false;
    float curTime;

    public void Action()
    {
        Init();
        StartCoroutine(ShakeObj());
    }

    void Init()
    {
        trans = GetComponent<Transform>();
        StartPosition = trans.localPosition;
        OriginDuration = Duration;
        curTime = 0.0f;
    }

    IEnumerator ShakeObj()
    {
        while (true)
        {
            curTime += Time.deltaTime;
            // A new offset is taken every RandomTime seconds; it alternates direction each time
            // and is either zero or Power along local x.
            if (RandomTime < curTime)
            {
                curTime = 0.0f;
                trans.localPosition = StartPosition + RandomPos() * Power;

                // Only one frame's time is subtracted per step, so Duration counts steps, not
                // seconds: Duration 0.1 at 60 fps lasts about 6 steps, roughly 0.7 s.
                Duration -= Time.deltaTime * SlowDownRate;

                if (Duration <= 0.0f)
                {
                    trans.localPosition = StartPosition;
                    // Restoring Duration lets the next Action shake for as long again.
                    Duration = OriginDuration;

                    // multiAction을 진행가능하게 해줌
                    HRManager.instance.MakeMultiactionProgressable();
                    yield break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    Vector3 RandomPos()
    {
        return new Vector3(Direction() * Random.Range(0, 2), 0.0f, 0.0f);
    }

    int Direction()
    {
        int direction = IsLeft ? -1 : 1;
        IsLeft = !IsLeft;

        return direction;
    }
}
