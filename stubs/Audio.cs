// Stand-in for the Unity engine's audio (AudioClip, AudioSource): nothing sounds, a source prints what it would play.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float started;
        float currentPitch = 1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        // A pitch change on a sounding source is heard, so it prints.
        public float pitch
        {
            get { return currentPitch; }
            set
            {
                if (value != currentPitch && isPlaying) Loop.Print(FormattableString.Invariant($"audio: {gameObject.name} pitch {value:0.###}"));
                currentPitch = value;
            }
        }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing lasts the clip's length at this pitch, or until Stop when looping.
        public bool isPlaying { get { return playing && clip != null && (loop || (Time.time - started) * Mathf.Abs(pitch) < clip.length); } }

        public void Play()
        {
            if (clip == null || !CanPlay()) return;
            playing = true;
            started = Time.time;
            Loop.Print(FormattableString.Invariant($"audio: {gameObject.name} plays {clip.name} at {transform.position} pitch {pitch} volume {volume}"));
        }

        public void Stop() { playing = false; }

        bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }
}
