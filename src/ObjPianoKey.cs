/*
 * A toggleable piano key. ActKey flips the on/off visuals and sounds only when turning on, while
 * Play sounds it without touching the selection.
 */
using UnityEngine;

public class ObjPianoKey : MonoBehaviour
{
    public float semitoneOffset = 0f;
    public AudioSource sound;
    public bool IsSelected = false;
    public GameObject On = null;
    public GameObject Off = null;

    public void Init()
    {
        IsSelected = false;
        On.SetActive(IsSelected);
        Off.SetActive(!IsSelected);
    }

    public void ActKey()
    {
        IsSelected = !IsSelected;
        On.SetActive(IsSelected);
        Off.SetActive(!IsSelected);

        if(IsSelected)
        {
            PlaySound();
        }
    }

    public void Play()
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // Equal-temperament pitch: an offset of 12 doubles the pitch to 2, and -12 halves it to
        // 0.5.
        sound.pitch = Mathf.Pow(2, semitoneOffset / 12);
        sound.Play();
    }
}
