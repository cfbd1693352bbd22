/*
 * Runs a two-layer background in which BG_Main holds the current sprite and BG_Sub briefly holds a
 * copy of the previous one. ChangeBackground copies main into sub, puts the new sprite on an
 * opaque main, then fades the copy out to reveal it. FadeInBackground and FadeOutBackground fade
 * main's alpha instead. Each fade advances by Time.deltaTime / changeTime per frame and, unless
 * told otherwise, ends with HRManager.instance.MakeMultiactionProgressable. The names "Black" and
 * "White" map to the inspector sprites, and any other name is looked up through
 * SpriteSheetManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackGround : MonoBehaviour
{
    public Sprite Black;
    public Sprite White;

    public Image BG_Main;
    public Image BG_Sub;

    public float changeTime;

    /// <summary>
    /// white and clear share the same RGB and differ only in alpha, so switching between them
    /// changes visibility without tinting the sprite.
    /// </summary>
    Color white = new Color(1, 1, 1, 1);
    Color clear = new Color(1, 1, 1, 0);

    public void SetBackgroundNoAnimation(string targetImage, bool IsVisible) 
    {
        // An empty name hides main and keeps its old sprite, and leaves sub untouched.
        if(targetImage == string.Empty)
        {
            BG_Main.color = clear;
        }
        else 
        {
            // This also hides sub and sets main to clear, so the branch below decides the final
            // alpha. No coroutine starts here, so progression is not signalled.
            SwichBackgroundImage(targetImage);
            if (IsVisible == true)
            {
                BG_Main.color = white;
            }
            else
            {
                BG_Main.color = clear;
            }
        }
    }

    /// <summary>
    /// Resets the background to an opaque black main with the crossfade layer hidden and
    /// transparent.
    /// </summary>
    public void BeginChapter()
    {
        BG_Sub.color = clear;
        BG_Sub.gameObject.SetActive(false);

        BG_Main.sprite = Black;
        BG_Main.color = white;
    }

    public void ChangeBackground(string targetImage)
    {
        // Sub must receive main's old sprite and color before main is overwritten, which SetImage
        // handles, and only then does the fade start.
        SwichSubBackgroundImage(targetImage);
        StartCoroutine(FadeOutSubImage());
    }

    public void FadeInBackground(string targetImage)
    {
        SwichBackgroundImage(targetImage);
        StartCoroutine(FadeInMainImage());
    }

    public void FadeOutBackground(bool checkProgressable = true)
    {
        // checkProgressable defaults to true, so a plain fade-out signals HRManager when it
        // finishes.
        StartCoroutine(FadeOutMainImage(checkProgressable));
    }

    // 무조건 흑백화면으로 나오게 설계됨...
    public IEnumerator FadeInWithChangeCam(System.Action<bool> callback)
    {
        // Passing false keeps the fade from signalling progression. yield return StartCoroutine
        // waits for the whole fade, so callback(true) runs only once main is opaque.
        SwichBackgroundImage("Black");
        yield return StartCoroutine(FadeInMainImage(false));

        callback(true);
    }

    public IEnumerator FadeOutWithChangeCam(System.Action<bool> callback)
    {
        // The caller's coroutine waits here for the full fade-out before callback(true) reports
        // completion.
        yield return StartCoroutine(FadeOutMainImage(false));

        callback(true);
    }

    void SetImage(Sprite target)
    {
        // Copies main's current look into sub so the screen shows the same image while main
        // switches to the new sprite at full alpha.
        BG_Sub.sprite = BG_Main.sprite;
        BG_Sub.color = BG_Main.color;
        BG_Sub.gameObject.SetActive(true);

        BG_Main.color = white;
        BG_Main.sprite = target;
    }

    void SetMainImage(Sprite target)
    {
        // Hides the crossfade layer and starts main at alpha 0, so a following FadeInMainImage
        // runs from fully transparent.
        BG_Sub.gameObject.SetActive(false);

        BG_Main.color = clear;
        BG_Main.sprite = target;
    }

    // 페이드 아웃될 서브 이미지, 체크프로해줄꺼임?
    IEnumerator FadeOutSubImage(bool checkProgressable = true)
    {
        // time runs from 0 toward 1. With changeTime 0.5 and 60 fps, each frame adds about 0.033,
        // so the fade takes about 30 frames. Color.Lerp clamps t at 1, so larger values hold the
        // target.
        float time = 0.0f;

        // Start is captured once, so the fade interpolates from the alpha the layer had when the
        // coroutine began.
        Color start = new Color(BG_Sub.color.r, BG_Sub.color.g, BG_Sub.color.b, BG_Sub.color.a);
        Color toColor = new Color(start.r, start.g, start.b, 0.0f);
        Color cur = Color.Lerp(start, toColor, time);

        while (!BG_Sub.color.Equals(toColor))
        {
            time += Time.deltaTime / changeTime;
            cur = Color.Lerp(start, toColor, time);
            BG_Sub.color = cur;

            yield return null;
        }

        // The signal is sent only after the loop ends, so the caller's multi-action resumes after
        // the fade completes.
        if (checkProgressable)
        {
            HRManager.instance.MakeMultiactionProgressable();
        }
    }

    IEnumerator FadeInMainImage(bool checkProgressable = true)
    {
        float time = 0.0f;

        // The fade always takes changeTime seconds, however close the starting alpha already is to
        // opaque.
        Color start = new Color(BG_Main.color.r, BG_Main.color.g, BG_Main.color.b, BG_Main.color.a);
        Color toColor = white;
        Color cur = Color.Lerp(start, toColor, time);

        while (!BG_Main.color.Equals(toColor))
        {
            time += Time.deltaTime / changeTime;
            cur = Color.Lerp(start, toColor, time);
            BG_Main.color = cur;

            yield return null;
        }

        if (checkProgressable)
        {
            HRManager.instance.MakeMultiactionProgressable();
        }
    }

    IEnumerator FadeOutMainImage(bool checkProgressable = true)
    {
        float time = 0.0f;

        Color start = new Color(BG_Main.color.r, BG_Main.color.g, BG_Main.color.b, BG_Main.color.a);
        // Keeps main's RGB and drops only alpha to 0.
        Color toColor = new Color(start.r, start.g, start.b, 0.0f);
        Color cur = Color.Lerp(start, toColor, time);

        while (!BG_Main.color.Equals(toColor))
        {
            time += Time.deltaTime / changeTime;
            cur = Color.Lerp(start, toColor, time);
            BG_Main.color = cur;

            yield return null;
        }

        if (checkProgressable)
        {
            HRManager.instance.MakeMultiactionProgressable();
        }
    }

    void SwichBackgroundImage(string targetImage)
    {
        // The two fixed names use the inspector sprites. Any other string goes to
        // SpriteSheetManager, and the result replaces main with alpha 0.
        switch (targetImage)
        {
            case "Black":
                SetMainImage(Black); break;
            case "White":
                SetMainImage(White); break;
            default:
                SetMainImage(SpriteSheetManager.instance.GetBackgroundSpriteByName(targetImage)); break;
        }
    }

    void SwichSubBackgroundImage(string targetImage)
    {
        // Same name mapping as SwichBackgroundImage, but it goes through SetImage, which keeps the
        // old image on sub for the crossfade.
        switch( targetImage )
        {
            case "Black":
                SetImage(Black); break;
            case "White":
                SetImage(White); break;
            default:
                SetImage(SpriteSheetManager.instance.GetBackgroundSpriteByName(targetImage)); break;
        }
    }
}
