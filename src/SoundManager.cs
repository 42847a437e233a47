using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that plays named sounds through a pool of AudioSources and routes them to
/// mixer groups.
/// </summary>
public class SoundManager : MonoBehaviour
{

    public static SoundManager instance;


    [System.Serializable]
    public struct SoundClip
    {
        public string name;
        public AudioClip[] clips;
    }

    // All clips
    public SoundClip[] audioClips;
    private Dictionary<string, AudioClip[]> clips = new Dictionary<string, AudioClip[]>();

    // Sources
    private List<AudioSource> sourcesAvail = new List<AudioSource>();
    private List<AudioSource> sourcesInUse = new List<AudioSource>();
    private Dictionary<AudioSource, Coroutine> pendingReturns = new Dictionary<AudioSource, Coroutine>();



    // Mixer Stuff
    public AudioMixer mixer;
    public AudioMixerGroup[] outputGroups;
    [Range(-80, 20)] public float masterVol;
    [Range(-80, 20)] public float musicVol;
    [Range(-80, 20)] public float sfxVol;

    private void Awake()
    {
        // Singleton
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            // Returns early only by destroying, so the duplicate still reads saved volumes below
            // before it is removed.
            Destroy(gameObject);
        }

        // Set up our audio mixer
        masterVol = SavingUtility.GetSetFloat("masterVol", 1);
        musicVol = SavingUtility.GetSetFloat("musicVol", 1);
        sfxVol = SavingUtility.GetSetFloat("sfxVol", 1);
    }

    private void Start()
    {

        // Init volume levels
        mixer.SetFloat("masterVol", Mathf.Log10(masterVol) * 20);
        mixer.SetFloat("musicVol", Mathf.Log10(musicVol) * 20);
        mixer.SetFloat("sfxVol", Mathf.Log10(sfxVol) * 20);

        // Get all the clips in there
        foreach (var sound in audioClips) {
            // Duplicate sound names throw here.
            clips.Add(sound.name, sound.clips);
        }

        // Set up audio sources
        var num = 10;
        for (int i = 0; i < num; i++) {
            CreateAudioSource(i);
        }



    }

    // Change Volume
    public void ControlVolume(string mixerGroup, float volume)
    {
        PlayerPrefs.SetFloat(mixerGroup, volume);
        // The preference key is also the exposed mixer parameter name, so both must match.
        mixer.SetFloat(mixerGroup, Mathf.Log10(volume) * 20);
    }


    // Fade in/out Master
    public void FadeMasterVolume(float volume)
    {
        // Takes decibels directly, unlike ControlVolume; fades over one second.
        mixer.DOSetFloat("masterVol", volume, 1);
    }

    // ==== Play Sound =============================================================================================================
    // Plays a sound specified in the audio clips list within this object with set properties
    // NOTE: Put name of the sound (eg. "coinGet")
    public void PlaySound(string sound, AudioGroup group = AudioGroup.Effects, float pitch = 1, bool loop = false, float volume = 1, bool random = false, float delay = 0)
    {
        if (!clips.ContainsKey(sound))
            return;

        StartCoroutine(ActualPlay(sound, group, pitch, loop, volume, random, delay));
    }

    // Actually play the sound
    IEnumerator ActualPlay(string sound, AudioGroup group = AudioGroup.Effects, float pitch = 1, bool loop = false, float volume = 1, bool random = false, float delay = 0)
    {

        // Check if there is stuff available
        if (sourcesAvail.Count > 0)
        {

            // Take an available source from the pool
            AudioSource source = sourcesAvail[0];
            sourcesAvail.Remove(source);
            sourcesInUse.Add(source);

            // The AudioGroup value indexes outputGroups, so that array must follow the enum order.
            source.outputAudioMixerGroup = outputGroups[(int)group];
            source.clip = clips[sound][random ? Random.Range(0, clips[sound].Length) : 0];
            source.pitch = pitch;
            source.volume = volume;
            source.loop = loop;

            // Wait a bit if needed; a source stopped meanwhile is back in the pool and not played
            yield return new WaitForSeconds(delay);
            if (!sourcesInUse.Contains(source)) yield break;

            // Play it
            source.Play();

            // If not looping return it to pool
            if (!loop) {
                // Looping sources are never returned here and stay in use until StopSound or
                // StopAllSounds.
                ScheduleReturn(source, source.clip.length / pitch);
            }
        }
        // Available source doesn't exist, create new one
        else
        {
            // Grows the pool by one and retries with the same settings.
            CreateAudioSource(sourcesAvail.Count);
            PlaySound(sound, group, pitch, loop, volume, random, delay);
        }
    }

    // ==== Stop Sound =============================================================================================================
    // Stops all sounds playing
    public void StopAllSounds()
    {
        foreach (AudioSource source in sourcesInUse)
        {
            source.DOFade(0, 0.2f).OnComplete(() => source.Stop());
            // Return is timed just after the 0.2 s fade so the source is stopped before it can be
            // reused.
            ScheduleReturn(source, .21f);
        }
    }

    // Stops a sound specified in the audio clips list within this object 
    // NOTE: Put name of the sound (eg. "coinGet")
    public void StopSound(string soundName)
    {
        if (clips.ContainsKey(soundName))
        {
            foreach (AudioSource source in sourcesInUse)
            {
                // Matches any clip of the sound, so random variants are stopped too.
                if (System.Array.IndexOf(clips[soundName], source.clip) >= 0)
                {
                    source.DOFade(0, 0.2f).OnComplete(() => source.Stop());
                    ScheduleReturn(source, .21f);
                }
            }
        }
    }

    // Get a sound clip by name
    public AudioClip getSoundClip(string soundName, bool random)
    {
        AudioClip clip = null;

        // Find the clip
        for (int i = 0; i < audioClips.Length; i++)
        {
            if (audioClips[i].name == soundName)
            {
                // Returns null when no entry has that name.
                clip = audioClips[i].clips[random ? Random.Range(0, audioClips[i].clips.Length) : 0];
                break;
            }
        }

        return clip;
    }

    // Create an audio source
    private void CreateAudioSource(int i)
    {

        // Create a new child object 
        GameObject newObj = new GameObject("Audio Source" + i.ToString());
        newObj.transform.parent = this.transform;

        // Create a new source component in the child object
        AudioSource source = newObj.AddComponent<AudioSource>();
        sourcesAvail.Add(source);
    }

    // Replaces any return still pending for the source, so it is pooled once
    private void ScheduleReturn(AudioSource source, float t)
    {
        if (pendingReturns.TryGetValue(source, out Coroutine pending)) StopCoroutine(pending);
        pendingReturns[source] = StartCoroutine(ReturnToPool(source, t));
    }

    IEnumerator ReturnToPool(AudioSource source, float t)
    {
        yield return new WaitForSeconds(t);
        sourcesAvail.Add(source);
        sourcesInUse.Remove(source);
    }
}
