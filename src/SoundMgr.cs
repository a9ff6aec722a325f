/*
 * Pools AudioSources for music and effects under one object kept across scene loads and reached
 * through the Singleton base. Start builds five music sources and five effect sources that keep
 * playing through a listener pause, plus sfxNum ordinary effect sources, then applies the mute
 * settings saved in PlayerData. Play calls take the first idle source from a pool and grow that
 * pool when every source is busy. Music is swapped or faded per slot by coroutines that step
 * volume in fifths. The mute toggles take an inverted flag, so callers pass the negation of a
 * sound-on setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

public class SoundMgr : Singleton<SoundMgr>
{
    [SerializeField]
    public List<AudioSource> bgmSources = new List<AudioSource>();
    [SerializeField]
    public List<AudioSource> sfxSources = new List<AudioSource>();
    /// <summary>
    /// ToggleSFX mutes and unmutes this list together with the two effect pools.
    /// </summary>
    public List<AudioSource> targetSources = new List<AudioSource>();
    [SerializeField]
    public List<AudioSource> sfxNotPaused = new List<AudioSource>();
    /// <summary>
    /// Number of pausable effect sources built in Start; GetFreeSource can grow the pool past it.
    /// </summary>
    public int sfxNum = 10; // minimum num of sfx sources

    public ObjMgr objMgr;
    public GameObject bgmPrefab;
    public GameObject sfxPrefab;
    public GameObject targetPrefab;

    void Awake()
    {
        // Reading GetInstance registers the first SoundMgr found in the scene, so any later copy
        // finds itself different from instance and destroys its own object.
        SoundMgr soundMaker = SoundMgr.GetInstance;

        if (Singleton<SoundMgr>.instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        for(int i = 0; i < 5; i++)
        {
            AudioSource bgm = Instantiate(bgmPrefab).GetComponent<AudioSource>();
            bgm.transform.SetParent(transform);
            // ignoreListenerPause lets music keep playing while AudioListener.pause is set.
            bgm.ignoreListenerPause = true;
            bgmSources.Add(bgm);
        }

        for (int i = 0; i < 5; i++)
        {
            AudioSource sfx = Instantiate(sfxPrefab).GetComponent<AudioSource>();
            sfx.transform.SetParent(transform);
            sfx.ignoreListenerPause = true;
            sfxNotPaused.Add(sfx);
        }

        for (int i = 0; i < sfxNum; i++)
        {
            AudioSource sfx = Instantiate(sfxPrefab).GetComponent<AudioSource>();
            sfx.transform.SetParent(transform);
            sfxSources.Add(sfx);
        }

        // A true setting is sound on; ToggleBGM(true) and ToggleSFX(true) mute.
        ToggleBGM(!Singleton<PlayerData>.GetInstance.currentData.bgmSetting);
        ToggleSFX(!Singleton<PlayerData>.GetInstance.currentData.sfxSetting);
    }

    /// <summary>
    /// Returns the first idle pausable source in list order; when every source in sfxSources is
    /// playing it adds a new one, muted to match the saved effect setting, so a busy pool still
    /// yields a source.
    /// </summary>
    private AudioSource GetFreeSource()
    {
        // get a free source that is not playing any audio
        AudioSource freeSource = sfxSources.Where(item => !item.isPlaying).FirstOrDefault();

        // if no free source found create one
        if (freeSource == null)
        {
            GameObject sourceGO = Instantiate(sfxPrefab);
            sourceGO.transform.parent = this.transform;
            sfxSources.Add(sourceGO.GetComponent<AudioSource>());
            freeSource = sourceGO.GetComponent<AudioSource>();
            freeSource.mute = !Singleton<PlayerData>.GetInstance.currentData.sfxSetting;
        }

        return freeSource;
    }

    /// <summary>
    /// Sources created here join sfxNotPaused, so the pool of effects heard through a pause grows.
    /// </summary>
    private AudioSource GetFreeUnpausableSource()
    {
        // get a free source that is not playing any audio
        AudioSource freeSource = sfxNotPaused.Where(item => !item.isPlaying).FirstOrDefault();

        // if no free source found create one
        if (freeSource == null)
        {
            GameObject sourceGO = Instantiate(sfxPrefab);
            sourceGO.transform.parent = this.transform;
            // A new unpausable source needs the same pause flag that Start gives this pool and the
            // mute state that ToggleSFX would have applied.
            sourceGO.GetComponent<AudioSource>().ignoreListenerPause = true;
            sourceGO.GetComponent<AudioSource>().mute = !Singleton<PlayerData>.GetInstance.currentData.sfxSetting;
            sfxNotPaused.Add(sourceGO.GetComponent<AudioSource>());
            return sourceGO.GetComponent<AudioSource>();
        }

        return freeSource;
    }

    /// <summary>
    /// Inverted flag: true mutes and false unmutes.
    /// </summary>
    public void ToggleSFX(bool isOn)
    {
        // Example: a saved sfxSetting of true arrives here as false and unmutes all three effect
        // lists.
        if (isOn)
        {
            for(int i = 0; i < sfxSources.Count; i++) {
                sfxSources[i].mute = true;
            }
            for (int i = 0; i < targetSources.Count; i++)
            {
                targetSources[i].mute = true;
            }
            for (int i = 0; i < sfxNotPaused.Count; i++)
                sfxNotPaused[i].mute = true;
        }
        else
        {
            for (int i = 0; i < sfxSources.Count; i++)
                sfxSources[i].mute = false;
            for (int i = 0; i < targetSources.Count; i++)
                targetSources[i].mute = false;
            for (int i = 0; i < sfxNotPaused.Count; i++)
                sfxNotPaused[i].mute = false;
        }
    }

    /// <summary>
    /// Same inverted flag as ToggleSFX, applied only to the music sources.
    /// </summary>
    public void ToggleBGM(bool isOn)
    {
        if (isOn)
        {
            for (int i = 0; i < bgmSources.Count; i++)
                bgmSources[i].mute = true;
        }
        else
        {
            for (int i = 0; i < bgmSources.Count; i++)
                bgmSources[i].mute = false;
        }
    }

    /// <summary>
    /// The fade-in in SwapBGMInternal later takes the volume back to 1, so a value set here lasts
    /// only until the next swap with a clip.
    /// </summary>
    public void VolumeBGM(float volume)
    {
        for (int i = 0; i < bgmSources.Count; i++)
        {
            bgmSources[i].volume = volume;
        }
    }

    // play sfx sounds
    public void PlaySFX(AudioClip clip)
    {
        // get a free available source to play audio clip
        AudioSource source = GetFreeSource();

        // assign audio clip and play
        source.clip = clip;
        source.Play();
    }

    // delayed sfx
    public void PlaySFX(AudioClip clip, float delay)
    {
        // get a free available source to play audio clip
        AudioSource source = GetFreeSource();

        // assign audio clip and play
        source.clip = clip;
        source.PlayDelayed(delay);
    }

    /// <summary>
    /// Draws from the pool that keeps sounding while the listener is paused.
    /// </summary>
    public void PlaySFXNotPaused(AudioClip clip, float delay)
    {
        // get a free available source to play audio clip
        AudioSource source = GetFreeUnpausableSource();

        // assign audio clip and play
        source.clip = clip;
        source.PlayDelayed(delay);
    }

    // stop sfx sounds
    public void StopSFX(AudioClip clip)
    {
        // Stops only the first source found playing this clip; overlapping copies need one call
        // each.
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if(sfxSources[i].clip != null)
            {
                if(sfxSources[i].clip.Equals(clip) && sfxSources[i].isPlaying)
                {
                    sfxSources[i].Stop();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops only the first playing pausable source that has a clip, not all of them.
    /// </summary>
    public void StopSFX()
    {
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if (sfxSources[i].clip != null)
            {
                if (sfxSources[i].isPlaying)
                {
                    sfxSources[i].Stop();
                    break;
                }
            }
        }
    }

    // checks whether clip is playing in either bgm or sfx
    public bool isClipPlaying(AudioClip clip)
    {
        // Searches pausable effects first and then music; sources in sfxNotPaused are not checked.
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if (sfxSources[i].clip != null)
            {
                if (sfxSources[i].clip.Equals(clip) && sfxSources[i].isPlaying)
                {
                    return true;
                }
            }
        }

        for (int i = 0; i < bgmSources.Count; i++)
        {
            if (bgmSources[i].clip != null)
            {
                if (bgmSources[i].clip.Equals(clip) && bgmSources[i].isPlaying)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Index selects a bgmSources slot; Start creates five, so 0 to 4 are valid unless the list
    /// grows.
    /// </summary>
    public void SwapBGM(AudioClip clip, int index)
    {
        StartCoroutine(SwapBGMInternal(clip, index, 0f));
    }

    public void SwapBGM(AudioClip clip, int index, float delay)
    {
        StartCoroutine(SwapBGMInternal(clip, index, delay));
    }

    // fade clip
    public void FadeBGM(AudioClip clip, float delay)
    {
        StartCoroutine(FadeBGMInternal(clip, delay));
    }

    // fade index
    public void FadeBGM(int index, float delay)
    {
        // A null clip makes SwapBGMInternal fade out and stop the slot without loading anything
        // new.
        StartCoroutine(SwapBGMInternal(null, index, delay));
    }

    // turns music to 0 and replays itself
    private IEnumerator SwapBGMInternal(AudioClip clip, int index, float delay)
    {
        yield return new WaitForSeconds(delay);

        // fade off
        if (bgmSources[index].isPlaying)
        {
            // Five 0.2 steps 0.05 s apart, about 0.25 s in total; starting from volume 1 this
            // reaches 0 just before Stop.
            for (int i = 0; i < 5; i++)
            {
                bgmSources[index].volume -= 0.2f;
                yield return new WaitForSeconds(0.05f);
            }
            bgmSources[index].Stop();
        }
     
        // check whether clip is not empty, if not, then replace audio
        if (clip)
        {
            // Starting from 0 and adding 0.2 five times ends the new clip at volume 1.
            bgmSources[index].volume = 0;
            bgmSources[index].clip = clip;
            bgmSources[index].Play();

            // fade in.
            for (int i = 0; i < 5; i++)
            {
                bgmSources[index].volume += 0.2f;
                yield return new WaitForSeconds(0.05f);
            }
        }
    }

    private IEnumerator FadeBGMInternal(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);

        // find source playing the current audio clip
        bool canAdvance = false;
        int index = -1;
        // If several sources play the clip, the last matching index is the one faded.
        for (int i = 0; i < bgmSources.Count; i++)
        {
            if (bgmSources[i].clip != null)
            {
                if (bgmSources[i].clip.Equals(clip) && bgmSources[i].isPlaying)
                {
                    canAdvance = true;
                    index = i;
                }
            }
        }

        // When no music source is playing the clip, nothing is faded.
        if (!canAdvance)
            yield break;

        // Slower than the swap fade: five steps 0.1 s apart, about 0.5 s.
        for (int i = 0; i < 5; i++)
        {
            bgmSources[index].volume -= 0.2f;
            yield return new WaitForSeconds(0.1f);
        }
        bgmSources[index].Stop();
    }

    /// <summary>
    /// Stops and clears the music and pausable effect sources; sfxNotPaused and targetSources keep
    /// playing with their clips.
    /// </summary>
    public void StopAllSounds()
    {
        for (int i = 0; i < bgmSources.Count; i++)
        {
            bgmSources[i].Stop();
            bgmSources[i].clip = null;
        }

        for(int i = 0; i < sfxSources.Count; i++)
        {
            sfxSources[i].Stop();
            sfxSources[i].clip = null;
        }
    }
}
