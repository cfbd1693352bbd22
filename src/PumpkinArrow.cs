/*
 * A direction arrow that checks whether a swipe points its way. It also gives a time window, shown
 * as a bar shrinking to zero height over estimatedTime seconds, during which OnTime is true.
 */
using System.Collections;
using UnityEngine;

public class PumpkinArrow : MonoBehaviour
{
    public Pumpkin.Direction direction;
    public SpriteRenderer sprite = null;

    private const float maxHeight = 4.05f;

    public bool OnTime;

    private float estimatedTime = 3f;

    public void Init(Pumpkin.Direction dir)
    {
        direction = dir;

        // Rotates clockwise by 45° per direction step, matching the clockwise angle the swipe
        // check measures.
        GetComponent<Transform>().rotation = Quaternion.Euler(Vector3.back * (int)direction * 45f);
    }

    public bool CheckingInputCommand(Vector2 startPos, Vector2 endPos)
    {
        float degeree1 = 45f * (int)direction - 22.5f;
        float degeree2 = 45f * (int)direction + 22.5f;

        // Atan2 with x first gives degrees clockwise from up: right is 90 and left is -90, which
        // the next step maps to 270, so angles fall in (-22.5, 337.5].
        float degree = Mathf.Atan2(endPos.x - startPos.x, endPos.y - startPos.y) * Mathf.Rad2Deg;
        float distance = Vector2.Distance(startPos, endPos);

        if (degree < -22.5f)
        {
            degree += 360;
        }

        // Direction 2 accepts angles above 67.5 up to 112.5, so a long enough swipe to the right
        // passes.
        return degree > degeree1 && degree <= degeree2 && distance >= Pumpkin.minDistance;
    }
    public void SetActive(bool set)
    {
        gameObject.SetActive(set);
        if (set)
        {
            StartCoroutine(ResizeRenderer());
        }
    }

    public void SetLimitTime(float time)
    {
        estimatedTime = time;
    }

    IEnumerator ResizeRenderer()
    {
        float time = 0;

        sprite.size = new Vector2(sprite.size.x, maxHeight);
        Vector2 start = sprite.size;
        Vector2 end = new Vector2(sprite.size.x, 0);
        OnTime = true;
        while (!sprite.size.Equals(end))
        {
            time += Time.deltaTime / estimatedTime;

            Vector2 cur = Vector2.Lerp(start, end, time);
            sprite.size = cur;

            yield return null;
        }
        OnTime = false;
    }

    public bool CheckingOnTime()
    {
        return OnTime;
    }
}
