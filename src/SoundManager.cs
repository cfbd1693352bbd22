/*
 * Plays background music and short effects for the game and routes them to per-chapter audio
 * mixers. Awake sets a static instance, and Start waits until Core.instance exists and reports
 * GameStartReady before configuring the music source. Music uses one AudioSource, while effects
 * rotate through a pool of three sources so overlapping effects can sound together. On/off
 * switches live in Core.instance.option.currentSetting, which the currentSetting property reads
 * and writes through, so toggles made here are seen elsewhere and the other way round. Two
 * coroutines play street footstep variants, one once and one on a loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Only the first SoundManager to wake becomes instance; later ones keep running but are not
    /// reached through it.
    /// </summary>
    public static SoundManager instance;

    public AudioSource bgm;
    /// <summary>
    /// The pool size comes from EFXMAX (3); PlayGameEFX and SetOutput index slots 0 to 2.
    /// </summary>
    public AudioSource[] efx = new AudioSource[EFXMAX];

    /// <summary>
    /// Index of the pool slot the next effect uses; advanced after each play.
    /// </summary>
    private int efxPointer;
    private static int EFXMAX = 3;

    /// <summary>
    /// Set only by PauseGameBGM so ReplayGameBGM can tell a paused track from one that was stopped
    /// or never started.
    /// </summary>
    private bool IsPause;
    /// <summary>
    /// Read by the footstep loop each tick; footsteps are played only while this is true, without
    /// stopping the loop.
    /// </summary>
    public bool IsNowOnJog;

    private Coroutine stepsRoutine;
    private Coroutine footStepRoutine;

    Option.SettingData currentSetting
    {
        get { return Core.instance.option.currentSetting; }
        set { Core.instance.option.currentSetting = value; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    IEnumerator Start()
    {
        // Waits first for Core.instance to exist, since the second condition dereferences it.
        yield return new WaitUntil(() => Core.instance != null);
        yield return new WaitUntil(() => Core.instance.GameStartReady);
        Init();
    }

    public void Init()
    {
        bgm.playOnAwake = true;
        bgm.loop = true;
    }

    public void PlayGameBGM(AudioClip clip)
    {
        bgm.clip = clip;
        bgm.loop = true;
        bgm.Play();
    }

    public void PauseGameBGM()
    {
        // Pausing a track that is not playing leaves IsPause false, so a later ReplayGameBGM will
        // not start it.
        if (!bgm.isPlaying)
            return;
        IsPause = true;
        bgm.Pause();
    }

    /// <summary>
    /// Resumes only music that PauseGameBGM paused, and clears the pause.
    /// </summary>
    public void ReplayGameBGM()
    {
        if (!IsPause || bgm.clip == null || bgm.isPlaying)
            return;
        IsPause = false;
        bgm.Play();
    }

    public void PlayGameEFX(AudioClip clip)
    {
        // Effects are dropped, not muted, when effects are off, so no slot is used and the pointer
        // does not move.
        if (!currentSetting.isOnEfx)
            return;

        efx[efxPointer].clip = clip;
        efx[efxPointer].loop = false;
        efx[efxPointer].PlayOneShot(clip);

        // Cycles the slot index 0, 1, 2, 0: with EFXMAX 3, a pointer at 2 equals EFXMAX - 1 and
        // wraps to 0.
        if (efxPointer < EFXMAX - 1)
        {
            efxPointer++;
        }
        else if (efxPointer == EFXMAX - 1)
        {
            efxPointer = 0;
        }
    }

    public void SwitchGameBGM(bool value)
    {
        currentSetting.isOnBgm = value;
        try
        {
            // Music is muted rather than stopped, so playback continues silently and the
            // isPlaying-based pause logic is unaffected.
            bgm.mute = !currentSetting.isOnBgm;
        }
        catch (System.NullReferenceException)
        {
            // A NullReferenceException here is logged instead of thrown; currentSetting.isOnBgm
            // was already updated before the try.
            Debug.Log("=== Check Again your Audio Resource");
        }
    }

    public void SwitchGameEFX(bool value)
    {
        currentSetting.isOnEfx = value;
    }

    private void MakeMultiactionProgressable()
    {
        HRManager.instance.MakeMultiactionProgressable();
    }

    public void SetOutput(int chapterNum)
    {
        // Each chapter loads its mixer from Resources at "Sound/Mixer/Chapter<n>", e.g. 2 gives
        // "Sound/Mixer/Chapter2"; FindMatchingGroups returns every group matching the path and the
        // first match is used.
        string mixerName = "Chapter" + chapterNum;
        switch (chapterNum)
        {
            // Chapters 0, 5 and 6 send effects to "SFX_Sub/SFX", chapters 1 to 3 to "SFX", and
            // chapter 4 to "SFX_Sub"; all chapters send music to "BGM".
            case 0:
                AudioMixer mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                break;


            case 1:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                break;

            case 2:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                break;

            case 3:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX")[0];
                break;

            case 4:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub")[0];
                break;

            case 5:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + mixerName);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                break;
            // Chapter 6 uses the chapter 5 mixer.
            case 6:
                mixer = Resources.Load<AudioMixer>("Sound/Mixer/" + "Chapter" + 5);
                bgm.outputAudioMixerGroup = mixer.FindMatchingGroups("BGM")[0];
                efx[0].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[1].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                efx[2].outputAudioMixerGroup = mixer.FindMatchingGroups("SFX_Sub/SFX")[0];
                break;

            // Any other chapter number leaves the current routing unchanged.
            default:
                break;
        }
    }

    #region StepSound

    public void PlaySteps()
    {
        // Starts a coroutine that plays a single step sound after 0.1 seconds; the handle lets
        // StopSteps cancel it before it sounds.
        stepsRoutine = StartCoroutine(PlayRepeatStep());
    }
    public void StopSteps()
    {
        if (stepsRoutine != null)
        {
            StopCoroutine(stepsRoutine);
            stepsRoutine = null;
        }
    }
    IEnumerator PlayRepeatStep()
    {
        yield return new WaitForSeconds(0.1f);

        string target = "CH3_WalkingBackStreet";

        // Random.Range with int bounds excludes the upper bound, so this gives 0 to 3: 0, 1 and 2
        // add a suffix and 3 keeps the base clip name, giving four equally likely variants.
        int random = UnityEngine.Random.Range(0, 4);
        switch (random)
        {
            case 0:
                target += "_0";
                break;
            case 1:
                target += "_1";
                break;
            case 2:
                target += "_2";
                break;
            default:
                break;
        }

        AudioClip tempClip;
        // The clip is played only when SoundResourceManager has it registered under that name; a
        // missing variant is skipped silently.
        if (Core.instance.SRM.GetAudioData(target, out tempClip))
        {
            instance.PlayGameEFX(tempClip);
        }
    }

    public void StartFootStep()
    {
        // The loop never ends on its own; StopFootStep stops it through this handle.
        footStepRoutine = StartCoroutine(PlayFootSetpLoop());
    }
    public void StopFootStep()
    {
        if (footStepRoutine != null)
        {
            StopCoroutine(footStepRoutine);
            footStepRoutine = null;
        }
    }

    IEnumerator PlayFootSetpLoop()
    {
        while (true)
        {
            // One step every 0.7 seconds, with the variant picked the same way as in
            // PlayRepeatStep.
            yield return new WaitForSeconds(0.7f);

            string target = "CH3_WalkingBackStreet";

            int random = UnityEngine.Random.Range(0, 4);
            switch (random)
            {
                case 0:
                    target += "_0";
                    break;
                case 1:
                    target += "_1";
                    break;
                case 2:
                    target += "_2";
                    break;
                default:
                    break;
            }

            AudioClip tempClip;
            // The variant is still picked and looked up when IsNowOnJog is false; only the playing
            // is skipped.
            if (Core.instance.SRM.GetAudioData(target, out tempClip) && IsNowOnJog)
            {
                instance.PlayGameEFX(tempClip);
            }
        }

    }
    #endregion
}
