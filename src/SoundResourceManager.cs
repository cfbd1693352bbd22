/*
 * Caches audio clips by file name so SoundManager and other callers can look them up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundResourceManager
{
    Dictionary<string, AudioClip> audioData;
    public SoundResourceManager()
    {
        audioData = new Dictionary<string, AudioClip>();
    }

    public void SetAudioData(string fileName, AudioClip data)
    {
        // The first clip registered under a name wins; later registrations with the same name are
        // ignored, not replaced.
        if (audioData.ContainsKey(fileName))
            return;
        audioData.Add(fileName, data);
    }

    public bool GetAudioData(string fileName, out AudioClip data)
    {
        // A miss returns false with data set to null.
        if (audioData.ContainsKey(fileName))
        {
            data = audioData[fileName];
            return true;
        }
        else
        {
            data = null;
            return false;
        }
    }
}
