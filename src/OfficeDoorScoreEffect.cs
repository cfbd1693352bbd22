/*
 * A floating "+ score" label. Over FadeOutTime seconds it fades its text and shadow to transparent
 * while rising to local y 1.85, then it is destroyed. The three coroutines run side by side and
 * share only the duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OfficeDoorScoreEffect : MonoBehaviour
{
    public Transform tr = null;
    public Text textScore = null;
    public Shadow shadow = null;

    public float FadeOutTime = 0f;

    public void ActionScoreEffect(int Score)
    {

        textScore.text = string.Format("+ {0}", Score);

        StartCoroutine(FadeOutText());
        StartCoroutine(FadeOutShadow());
        StartCoroutine(MoveUp());

        // Destruction is timed to the same duration, which also stops these coroutines once they
        // are due to finish.
        Destroy(gameObject, FadeOutTime);
    }



    IEnumerator FadeOutText()
    {
        float time = 0f;
        Color start = textScore.color;
        Color toColor = new Color(start.r, start.g, start.b, 0);
        Color cur = Color.Lerp(start, toColor, time);

        while (!textScore.color.Equals(toColor))
        {
            // Dividing by FadeOutTime makes the Lerp factor reach 1 after FadeOutTime seconds.
            // Lerp clamps larger factors, so the colour settles on the target and the loop can
            // end.
            time += Time.deltaTime / FadeOutTime;

            cur = Color.Lerp(start, toColor, time);
            textScore.color = cur;

            yield return null;
        }
    }
    IEnumerator FadeOutShadow()
    {
        float time = 0f;
        Color start = shadow.effectColor;
        Color toColor = new Color(start.r, start.g, start.b, 0);
        Color cur = Color.Lerp(start, toColor, time);

        while (!shadow.effectColor.Equals(toColor))
        {
            time += Time.deltaTime / FadeOutTime;

            cur = Color.Lerp(start, toColor, time);
            shadow.effectColor = cur;

            yield return null;
        }
    }
    IEnumerator MoveUp()
    {

        float time = 0f;
        Vector3 start = tr.localPosition;
        Vector3 toPos = new Vector3(start.x, 1.85f, 0);
        Vector3 cur = Vector3.Lerp(start, toPos, time);

        while (!tr.localPosition.Equals(toPos))
        {
            time += Time.deltaTime / FadeOutTime;

            cur = Vector3.Lerp(start, toPos, time);
            tr.localPosition = cur;

            yield return null;
        }
    }

}
