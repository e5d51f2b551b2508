// Stand-in for the game engine (not the real engine): sound as data; a clip "plays" for its length in game time and prints one line.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float _length;

        AudioClip() { }

        /// <summary>Seconds.</summary>
        public float length => _length;

        /// <summary>length = lengthSamples / frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Make(name, frequency > 0 ? lengthSamples / (float)frequency : 0f);

        internal static AudioClip Make(string name, float length) => new AudioClip { name = name, _length = length };
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        [NoCopy] double _clipEnd = -1, _oneShotEnd = -1;

        public AudioClip clip { get; set; }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>True while the clip (until Stop when looping) or a one-shot is still running in game time.</summary>
        public bool isPlaying => Time._time < _clipEnd || Time._time < _oneShotEnd;

        /// <summary>Prints "[sound] OBJECTNAME: CLIPNAME".</summary>
        public void Play()
        {
            if (clip == null) return;
            Console.WriteLine("[sound] " + name + ": " + clip.name);
            _clipEnd = loop ? double.PositiveInfinity : Time._time + clip.length;
        }

        /// <summary>Stops the clip and any one-shots.</summary>
        public void Stop()
        {
            _clipEnd = -1;
            _oneShotEnd = -1;
        }

        /// <summary>Prints "[sound] OBJECTNAME: CLIPNAME".</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Console.WriteLine("[error] PlayOneShot was called with a null AudioClip.");
                return;
            }
            Console.WriteLine("[sound] " + name + ": " + clip.name);
            _oneShotEnd = Math.Max(_oneShotEnd, Time._time + clip.length);
        }
    }
}
