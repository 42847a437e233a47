// Stand-in for Unity's audio: clips with a name and length, sources that play for the clip's
// length (no sound device), and a mixer holding its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1, pitch = 1;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { time = 0; isPlaying = clip; }
        public void Stop() => isPlaying = false;

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime * pitch;
            if (time >= clip.length) { if (loop) time -= clip.length; else isPlaying = false; }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
