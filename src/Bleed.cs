/*
 * Flashes a full-screen red tint: Bleeding enables imgEffect, sets it to transparent black and
 * starts a coroutine that lerps it to opaque red over duration seconds, then disables the image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bleed : MonoBehaviour
{
    public Image imgEffect;
    private Color AlphaZero_Red = new Color(0, 0, 0, 0);
    public float duration;

    public void Bleeding()
    {
        imgEffect.enabled = true;
        SetImageColor(AlphaZero_Red);
        StartCoroutine("ChangeImageColor", Color.red);
    }

    private IEnumerator ChangeImageColor(Color end)
    {
        float time = 0f;
        Color start = imgEffect.color;
        Color cur = Color.Lerp(start, end, time);

        // Color.Lerp clamps its fraction at 1, so the colour meets end exactly and the loop ends
        // after about duration seconds.
        while (imgEffect.color != end)
        {
            time += Time.deltaTime / duration;
            cur = Color.Lerp(start, end, time);
            imgEffect.color = cur;
            yield return null;
        }

        imgEffect.enabled = false;
    }

    private void SetImageColor(Color color)
    {
        imgEffect.color = color;
    }
}
