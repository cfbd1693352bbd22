/*
 * Fades a full-screen blinder image: FadeIn starts it opaque black and lerps to transparent, and
 * FadeOut lerps from transparent to opaque black, each over duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{
    public Image imgBlinder;
    private Color AlphaZero_Black = new Color(0, 0, 0, 0);
    private Color AlphaZero_White = new Color(255, 255, 255, 0);
    public float duration;


    public void FadeIn()
    {
        imgBlinder.enabled = true;
        SetImageColor(Color.black);
        StartCoroutine("ChangeImageColor", AlphaZero_Black);
    }

    public void FadeOut()
    {
        imgBlinder.enabled = true;
        SetImageColor(AlphaZero_Black);
        StartCoroutine("ChangeImageColor", Color.black);
    }

    private IEnumerator ChangeImageColor(Color end)
    {
        float time = 0f;
        Color start = imgBlinder.color;
        Color cur = Color.Lerp(start, end, time);

        // Color.Lerp clamps its fraction, so the loop ends after about duration seconds; a
        // duration of 0.5 takes about 30 frames at 60 fps.
        while (imgBlinder.color != end)
        {
            time += Time.deltaTime / duration;
            cur = Color.Lerp(start, end, time);
            imgBlinder.color = cur;
            yield return null;
        }

        // The image is disabled after either fade, so a finished FadeOut leaves nothing on screen.
        imgBlinder.enabled = false;
    }

    private void SetImageColor(Color color)
    {
        imgBlinder.color = color;
    }
}
