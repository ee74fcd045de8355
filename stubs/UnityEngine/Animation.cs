// Stand-in for UnityEngine's legacy Animation and Animator: plain components; a played clip's normalized time follows game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Settable here with a default of one second; in Unity this property is read-only.
        /// </summary>
        public float length { get; set; } = 1f;
        public bool legacy { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public float frameRate { get; set; } = 60f;
    }

    public sealed class AnimationState
    {
        float start = float.NaN, fixedTime;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; }
        public string name { get; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null && clip.length > 0 ? clip.length : 1f; } }
        /// <summary>
        /// A state stops counting as playing once normalizedTime reaches 1, whatever the wrap mode,
        /// so a looping clip stops after one length, unlike Unity's Loop.
        /// </summary>
        internal bool Playing { get { return !float.IsNaN(start) && normalizedTime < 1f; } }
        internal void Play() { start = Time.time; }
        internal void Stop() { fixedTime = normalizedTime; start = float.NaN; }
        public float normalizedTime
        {
            get { return float.IsNaN(start) ? fixedTime : Mathf.Clamp01((Time.time - start) * speed / length); }
            set { if (float.IsNaN(start)) fixedTime = value; else start = Time.time - value * length / (speed == 0 ? 1 : speed); }
        }
        public float time { get { return normalizedTime * length; } set { normalizedTime = value / length; } }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Here an unknown name creates a new state; Unity returns null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name, null); } }
        AnimationState State(string name, AnimationClip c)
        {
            if (!states.TryGetValue(name, out var s) || (c != null && s.clip != c)) { s = new AnimationState(c ?? (clip != null && clip.name == name ? clip : null), name); states[name] = s; }
            return s;
        }
        public void AddClip(AnimationClip c, string name) { State(name, c); }
        public bool isPlaying { get { foreach (var s in states.Values) if (s.Playing) return true; return false; } }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out var s) && s.Playing; }
        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>
        /// Always returns true and creates the state if needed; Unity returns false when there is
        /// no such clip.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (var s in states.Values) s.Stop();
            State(animation, clip != null && clip.name == animation ? clip : null).Play();
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public void Stop() { foreach (var s in states.Values) s.Stop(); }
        public void Stop(string name) { if (states.TryGetValue(name, out var s)) s.Stop(); }
        public void Rewind() { foreach (var s in states.Values) s.normalizedTime = 0f; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public string currentState { get; private set; } = "";
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        /// <summary>
        /// The trigger stays set until ResetTrigger; no transition consumes it as in Unity.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
    }
}
