/*
 * Maps four effect names to methods on the fade, camera-shake and bleed components and plays one
 * by name; each Awake fills the table and starts FadeOut.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    public static EffectManager instance = null;

    public FadeInOut fadeinout;
    public CameraVibe cameravibe;
    public Bleed bleed;

    public delegate void EffectHandler();
    Dictionary<string, EffectHandler> effectList = new Dictionary<string, EffectHandler>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        Init();
    }

    void Init()
    {
        effectList.Add("FadeIn", fadeinout.FadeIn);
        effectList.Add("FadeOut", fadeinout.FadeOut);
        effectList.Add("CameraShake", cameravibe.ShakeCamera);
        effectList.Add("Bleeding", bleed.Bleeding);
        PlayEffect("FadeOut");
    }

    public void PlayEffect(string effect)
    {
        // An unregistered name throws KeyNotFoundException from the dictionary indexer.
        effectList[effect]();
    }
}
