/*
 * Polls every frame for arrival through DC and completes the minigame when it returns true.
 */
using UnityEngine;

public class CityMap : MinigameBase
{
    [Header("City Map")]
    public DanController DC;

    void Update()
    {
        if(CheckingCompleteMinigame())
        {
            CompleteMinigame();
        }
    }
    protected override bool CheckingCompleteMinigame()
    {
        // Once done, it keeps stopping jog and footstep sounds and returns false, so completion
        // never repeats.
        if(IsDone)
        {
            SoundManager.instance.IsNowOnJog = false;
            SoundManager.instance.StopFootStep();
            return false;
        }
        return DC.CheckingOnDestination();
    }
}
