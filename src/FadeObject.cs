/*
 * Fades this object's sprite in or out while switching a named object of the current chapter
 * scene. When the fade finishes, it tells HRManager so a multi-action sequence can continue.
 * Fade-in turns the target on first and fades from transparent white; fade-out fades to
 * transparent and turns the target off afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeObject : MonoBehaviour {
    SpriteRenderer spriteRenderer;

    public float fadeTime;
    private float timer;

    public void ActiveObjectFade(string target)
    {
        Init();
        spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        ChapterEngine.instance.currentScene.SwitchObject(target, true);
        StartCoroutine(ActiveFade());
    }

    public void UnActiveObjectFade(string target)
    {
        Init();
        StartCoroutine(UnactiveFade(target));
    }

    /// <summary>
    /// Reads fadeTime on every fade, so a change between fades takes effect.
    /// </summary>
    void Init()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        timer = fadeTime;
    }

    IEnumerator ActiveFade()
    {
        float time = 0.0f;
        Color start = spriteRenderer.color;
        Color toColor = Color.white;
        Color cur = Color.Lerp(start, toColor, time);

        // Lerp clamps its factor at 1, so the colour reaches exact white and the equality test
        // ends the loop.
        while (spriteRenderer.color.Equals(toColor) != true)
        {
            time += (Time.deltaTime / timer);
            cur = Color.Lerp(start, toColor, time);
            spriteRenderer.color = cur;

            yield return null;
        }

        HRManager.instance.MakeMultiactionProgressable();
    }

    IEnumerator UnactiveFade(string target)
    {
        float time = 0.0f;
        Color start = spriteRenderer.color;
        Color toColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Color cur = Color.Lerp(start, toColor, time);

        while (spriteRenderer.color.Equals(toColor) != true)
        {
            time += (Time.deltaTime / timer);
            cur = Color.Lerp(start, toColor, time);
            spriteRenderer.color = cur;

            yield return null;
        }

        ChapterEngine.instance.currentScene.SwitchObject(target, false);
        HRManager.instance.MakeMultiactionProgressable();
    }
}
