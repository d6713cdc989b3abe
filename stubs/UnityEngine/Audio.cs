// Stand-in for Unity: clips and sources. Nothing is heard: each clip that starts prints one line, and a source
// plays for the clip's length in game time. Not the Unity engine.
using System;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// channels and stream are ignored here, and the clip keeps only a name and a length of
        /// lengthSamples / frequency. Unity's created clip also holds sample data sized by
        /// channels.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            int at = 12, size = 0;
            while (at + 8 <= wav.Length)
            {
                size = BitConverter.ToInt32(wav, at + 4);
                if (wav[at] == 'd' && wav[at + 1] == 'a' && wav[at + 2] == 't' && wav[at + 3] == 'a') break;
                at += 8 + size;
            }
            return new AudioClip { name = name, length = byteRate > 0 ? (float)size / byteRate : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float panStereo;
        public bool loop;
        bool playing, waiting;
        float startedAt;

        float Speed { get { return Math.Max(Math.Abs(pitch), 0.01f); } }

        public bool isPlaying
        {
            get { return playing && clip != null && (waiting || loop || (Time.time - startedAt) * Speed < clip.length); }
        }

        public float time
        {
            get { return playing && !waiting ? (Time.time - startedAt) * Speed : 0; }
            set { startedAt = Time.time - value / Speed; }
        }

        public void Play()
        {
            waiting = false;
            Host.delayed.Remove(this);
            Begin(Time.time);
        }

        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            waiting = true;
            startedAt = Time.time + delay;
            if (!Host.delayed.Contains(this)) Host.delayed.Add(this);
        }

        public void Stop()
        {
            playing = waiting = false;
            Host.delayed.Remove(this);
        }

        internal void StartIfDue()
        {
            if (Time.time < startedAt - 0.0001f) return;
            Host.delayed.Remove(this);
            if (waiting) { waiting = false; Begin(startedAt); }
        }

        void Begin(float at)
        {
            playing = clip != null;
            startedAt = at;
            if (!playing) return;
            string line = gameObject.name + " plays " + clip.name;
            if (panStereo != 0) line += " pan " + panStereo.ToString("0.##", CultureInfo.InvariantCulture);
            if (pitch != 1) line += " pitch " + pitch.ToString("0.##", CultureInfo.InvariantCulture);
            Host.Print(line);
        }
    }
}
