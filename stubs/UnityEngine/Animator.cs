// Stand-in for Unity's Animator. No clips are played: Play sets the state by name (seen from the
// next animator update, as in Unity), normalizedTime grows with time over a plain clip length,
// speed, the update mode, parameters and the controller swap work. What a clip's events would call is
// called by whoever plays the host's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    public class Animator : Behaviour
    {
        public static float DefaultClipLength = 0.5f;

        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] string state = "", pending;
        [NonSerialized] float seconds, pendingStart;
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>The state the Animator is in (for the host).</summary>
        public string CurrentState => state;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if ((pending ?? state) == stateName) return;
                normalizedTime = 0;
            }
            pending = stateName;
            pendingStart = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, normalizedTime = seconds / DefaultClipLength, length = DefaultClipLength };

        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>Back to the start of the state, as an Animator whose object is activated again.</summary>
        internal void Rewind() { if (pending == null) { seconds = 0; } else seconds = pendingStart * DefaultClipLength; }

        /// <summary>One animator update: take the requested state, then let time run.</summary>
        internal void Tick()
        {
            if (pending != null)
            {
                state = pending;
                seconds = pendingStart * DefaultClipLength;
                pending = null;
                return;
            }
            seconds += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
        }
    }
}
