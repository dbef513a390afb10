// Stand-in for Unity's audio: AudioClip, AudioSource and the AudioMixer keep what was played and the
// mixer values; nothing sounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip any source started, in order (for the host).</summary>
        public static readonly List<string> Played = new List<string>();
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] bool playing;
        public bool isPlaying => playing && clip != null;
        public float time;
        public void Play() { playing = true; time = 0; if (clip != null) Played.Add(clip.name); }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c.name); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>The project's one mixer asset, which every field that names a mixer holds.</summary>
        internal static readonly AudioMixer shared = new AudioMixer { name = "MainMixer" };
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { value = values.TryGetValue(name, out var v) ? v : 0f; return true; }
        internal void Clear() => values.Clear();
    }
}
