/*
 * Shows a single cut-scene image either instantly or with a fade. Show sets the sprite at alpha 0
 * and fades to opaque white, and Hide fades whatever is shown to transparent. Both fades always
 * end with HRManager.instance.MakeMultiactionProgressable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutScene : MonoBehaviour
{
    public Image Image_CutScene;

    public float changeTime;

    public void SetCutSceneNoAnimation(string targetImage, bool IsVisible)
    {
        if (targetImage == string.Empty)
        {
            // An empty name clears the sprite and makes the image transparent.
            SetImage(null, new Color(1f, 1f, 1f, 0f));
        }
        else
        {
            SetImage(SpriteSheetManager.instance.GetCutSceneSpriteByName(targetImage), IsVisible == true ? Color.white : new Color(1, 1, 1, 0));
        }
    }

    public void ShowCutScene(string targetImage)
    {
        SetImage(SpriteSheetManager.instance.GetCutSceneSpriteByName(targetImage), new Color(1f, 1f, 1f, 0f));
        StartCoroutine(FadeIn());
    }

    public void HideCutScene()
    {
        StartCoroutine(FadeOut());
    }

    void SetImage(Sprite target, Color color)
    {
        Image_CutScene.color = color;

        Image_CutScene.sprite = target;
    }

    IEnumerator FadeIn()
    {
        float time = 0.0f;

        // The fade-in starts from the image's current color and reaches full white after
        // changeTime seconds.
        Color start = Image_CutScene.color;
        Color toColor = Color.white;
        Color cur = Color.Lerp(start, toColor, time);

        while (!Image_CutScene.color.Equals(toColor))
        {
            time += Time.deltaTime / changeTime;
            cur = Color.Lerp(start, toColor, time);
            Image_CutScene.color = cur;

            yield return null;
        }

        // Unlike the background fades, there is no option to skip this signal.
        HRManager.instance.MakeMultiactionProgressable();
    }

    IEnumerator FadeOut()
    {
        float time = 0.0f;

        Color start = Image_CutScene.color;
        Color toColor = new Color(1f, 1f, 1f, 0f);
        Color cur = Color.Lerp(start, toColor, time);

        while (!Image_CutScene.color.Equals(toColor))
        {
            time += Time.deltaTime / changeTime;
            cur = Color.Lerp(start, toColor, time);
            Image_CutScene.color = cur;

            yield return null;
        }

        HRManager.instance.MakeMultiactionProgressable();
    }
}
