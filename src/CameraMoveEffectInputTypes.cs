/*
 * Declares three enums, for camera move modes, screen effect kinds and input kinds.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum CameraMoveType
{
    Surround, Width, Height, Fix
}

public enum EffectType
{
    FadeIn, FadeOut, ZoomIn, ZoomOut, CameraShake, Bleeding, None
}

public enum GameInputType
{
    PcInput, MobileInput, Default
}
