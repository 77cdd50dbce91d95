// Stand-in for UnityEngine's animation, audio and particle types: they keep their state (clip, playing, time, volume) and play nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each type stores a start time and derives time, isPlaying and its other state from Time.time
    /// on every read, using the clip length, the duration or the loop and wrap settings. Animation
    /// keeps one state per name. Play stops the other states on that layer, or all of them under
    /// StopAll.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public bool empty => false;
    }

    public class AnimationState
    {
        internal Animation owner;
        internal float startTime;
        internal bool playing;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight = 1f;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;

        public float length => clip != null ? clip.length : 0f;
        // Time runs from when the state was played.
        public float time
        {
            get { if (!playing) return 0f; float t = (Time.time - startTime) * speed; WrapMode w = EffectiveWrap; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever ? t : Mathf.Min(t, length); }
            set { startTime = Time.time - (speed != 0f ? value / speed : 0f); }
        }
        internal WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
        internal bool IsPlaying
        {
            get
            {
                if (!playing) return false;
                WrapMode w = EffectiveWrap;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                return speed == 0f || (Time.time - startTime) * Mathf.Abs(speed) < length;
            }
        }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public Bounds localBounds;

        // A state of that name; one is made on first use (the clips are the art's, not here).
        public AnimationState this[string name] => State(name, true);

        AnimationState State(string name, bool make)
        {
            foreach (var s in states) if (s.name == name) return s;
            if (!make || name == null) return null;
            var c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
            var st = new AnimationState { owner = this, name = name, clip = c };
            states.Add(st);
            return st;
        }

        public bool isPlaying { get { foreach (var s in states) if (s.IsPlaying) return true; return false; } }
        public bool IsPlaying(string name) { var s = State(name, false); return s != null && s.IsPlaying; }

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null ? Play(clip.name, mode) : states.Count > 0 && Play(states[0].name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var st = State(animation, true);
            foreach (var s in states) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.playing = false; s.enabled = false; }
            st.playing = true; st.enabled = true; st.startTime = Time.time;
            return true;
        }
        /// <summary>
        /// The fade length is ignored and the state switches at once here, unlike Unity, which
        /// cross-fades over that time.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public void Blend(string animation) => Play(animation);
        public void Blend(string animation, float targetWeight) => Play(animation);
        public void Blend(string animation, float targetWeight, float fadeLength) => Play(animation);
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
        /// <summary>
        /// The state starts playing at once here, unlike Unity, which queues it until the other
        /// animations finish unless PlayNow is given.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation, mode); return State(animation, true); }
        public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
        public void Stop() { foreach (var s in states) { s.playing = false; s.enabled = false; } }
        public void Stop(string name) { var s = State(name, false); if (s != null) { s.playing = false; s.enabled = false; } }
        public void Rewind() { foreach (var s in states) s.startTime = Time.time; }
        public void Rewind(string name) { var s = State(name, false); if (s != null) s.startTime = Time.time; }
        public void Sample() { }

        public void AddClip(AnimationClip c, string newName)
        {
            if (c == null) return;
            var st = State(newName, false);
            if (st == null) states.Add(new AnimationState { owner = this, name = newName, clip = c });
            else st.clip = c;
        }
        public void AddClip(AnimationClip c, string newName, int firstFrame, int lastFrame) => AddClip(c, newName);
        public void RemoveClip(string name) => states.RemoveAll(s => s.name == name);
        public void RemoveClip(AnimationClip c) => states.RemoveAll(s => s.clip == c);
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples = 44100;
        public int channels = 2;
        public int frequency = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        float playStart = -1f;
        bool playing;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;
        public float panStereo, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool ignoreListenerVolume, ignoreListenerPause, bypassEffects;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        // Playing until the clip's length has passed (a looping one until stopped).
        public bool isPlaying => playing && clip != null && (loop || Time.time - playStart < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        public float time { get => playing ? Time.time - playStart : 0f; set => playStart = Time.time - value; }
        public void Play() { playing = true; playStart = Time.time; }
        /// <summary>
        /// The delay is ignored and playback starts at once here, unlike Unity, which waits that
        /// many samples first.
        /// </summary>
        public void Play(ulong delay) => Play();
        /// <summary>
        /// Nothing plays and no state changes here, unlike Unity, which plays the clip once
        /// alongside whatever else the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() => playing = false;
        /// <summary>
        /// Pause forgets the position here, so time reads 0 and a later Play starts from the
        /// beginning, unlike Unity, which keeps the paused position.
        /// </summary>
        public void Pause() => playing = false;
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float playStart;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier, emissionRate = 10f;
        public float time { get => playing ? Time.time - playStart : 0f; set => playStart = Time.time - value; }

        public bool isPlaying => playing && (loop || Time.time - playStart < duration + startLifetime);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying;
        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; playStart = Time.time; if (withChildren) foreach (var p in Children()) p.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (var p in Children()) p.Stop(false); }
        public void Pause() => Pause(true);
        /// <summary>
        /// The withChildren argument is ignored and only this system pauses here, unlike Unity,
        /// which also pauses the child systems when it is true.
        /// </summary>
        public void Pause(bool withChildren) { playing = false; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        IEnumerable<ParticleSystem> Children()
        {
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
        }
    }
    public enum ParticleSystemSimulationSpace { Local, World }
}
