/*
 * Stand-in for the Unity engine's sound, animation and particle classes. Nothing is heard or
 * drawn: a source plays its clip for the clip's length (or until stopped when it loops), an
 * animation plays a named state for its length in the state's layer (replacing the one playing
 * in that layer; the highest layer's playing state shows), and an emitter keeps its settings.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float dopplerLevel = 1f;
        public AudioClip lastOneShot;
        public int plays;
        float playingUntil = -1f;

        public bool isPlaying
        {
            get { return playingUntil >= 0f && (loop || Time.time < playingUntil); }
        }

        public void Play()
        {
            plays++;
            playingUntil = clip == null ? -1f : Time.time + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
        }

        /// <summary>
        /// The delay is ignored and the sound starts at once, unlike Unity, which waits that many
        /// samples at 44100 Hz first.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        public void Stop()
        {
            playingUntil = -1f;
        }

        /// <summary>
        /// Pause works the same as Stop here, while Unity keeps the playback position so that
        /// playing can carry on from it.
        /// </summary>
        public void Pause()
        {
            playingUntil = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            plays++;
            lastOneShot = clip;
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public float length = 1f;
        public float speed = 1f;
        public float time;
        public float weight;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        // The state playing in each layer, with the time it started.
        readonly SortedDictionary<int, KeyValuePair<AnimationState, float>> layers = new SortedDictionary<int, KeyValuePair<AnimationState, float>>();

        /// <summary>
        /// A name with no matching clip still gets a new state here, with length 1, whereas Unity's
        /// indexer gives null for it.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    AnimationClip c = clips.Find(x => x.name == name);
                    states[name] = state = new AnimationState { name = name, clip = c, length = c != null ? c.length : 1f, wrapMode = wrapMode };
                }
                return state;
            }
        }

        bool Running(KeyValuePair<AnimationState, float> entry)
        {
            AnimationState playing = entry.Key;
            WrapMode mode = playing.wrapMode == WrapMode.Default ? wrapMode : playing.wrapMode;
            return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever ||
                (Time.time - entry.Value) * Mathf.Abs(playing.speed) < playing.length;
        }

        public bool isPlaying
        {
            get { return playingName != null; }
        }

        // The playing state of the highest layer.
        public string playingName
        {
            get
            {
                string name = null;
                foreach (KeyValuePair<AnimationState, float> entry in layers.Values)
                    if (Running(entry))
                        name = entry.Key.name;
                return name;
            }
        }

        public bool IsPlaying(string name)
        {
            KeyValuePair<AnimationState, float> entry;
            return states.ContainsKey(name) && layers.TryGetValue(states[name].layer, out entry) && entry.Key.name == name && Running(entry);
        }

        public bool Play()
        {
            return Play(clip != null ? clip.name : "");
        }

        /// <summary>
        /// This always returns true, even when no clip has that name, unlike Unity, which returns
        /// false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState playing = this[animation];
            playing.enabled = true;
            playing.time = 0f;
            layers[playing.layer] = new KeyValuePair<AnimationState, float>(playing, Time.time);
            return true;
        }

        /// <summary>
        /// Both CrossFade overloads switch at once here, while Unity blends the states over
        /// fadeLength, which is 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            layers.Clear();
        }

        public void Stop(string name)
        {
            if (IsPlaying(name))
                layers.Remove(states[name].layer);
        }
    }

    public class ParticleEmitter : Component
    {
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public Vector3 localVelocity;
        public Vector3 worldVelocity;
        public Vector3 rndVelocity;
        public float angularVelocity;
        public float rndAngularVelocity;
    }
}
