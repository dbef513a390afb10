// Stand-in for Unity's Animator. No clips are played: Play/CrossFade set the state by name (seen from
// the next animator update, as in Unity), normalizedTime grows with time over a plain clip length,
// speed, the update mode, parameters and the controller swap work. What a clip's events would call is
// called by whoever plays the host's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(state ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + state);
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    public class Animator : Behaviour
    {
        /// <summary>Host hook: the length in seconds of the clip of a state (by state name); others last DefaultClipLength.</summary>
        public static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
        public static float DefaultClipLength = 0.5f;

        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        [NonSerialized] string state = "", pending;
        [NonSerialized] float seconds, pendingStart;
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        static float Length(string s) => ClipLengths.TryGetValue(s ?? "", out var l) ? l : DefaultClipLength;
        public static int StringToHash(string name) => name.GetHashCode();

        /// <summary>The state the Animator is in (for the host).</summary>
        public string CurrentState => state;
        /// <summary>The state last asked for, once the Animator has taken it.</summary>
        public string RequestedState => pending ?? state;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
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
        public void CrossFade(string stateName, float duration) => Play(stateName, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float duration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, normalizedTime = seconds / Length(state), length = Length(state) };

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;

        /// <summary>Back to the start of the state, as an Animator whose object is activated again.</summary>
        internal void Rewind() { if (pending == null) { seconds = 0; } else seconds = pendingStart * Length(pending); }

        /// <summary>One animator update: take the requested state, then let time run.</summary>
        internal void Tick()
        {
            if (pending != null)
            {
                state = pending;
                seconds = pendingStart * Length(state);
                pending = null;
                return;
            }
            seconds += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
        }
    }
}
