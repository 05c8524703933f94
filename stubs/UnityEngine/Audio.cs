// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): no sound; a source
// records what is asked and plays a clip for the clip's length of game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip, as missing audio gives, lasts one second.
        public float length { get; } = 1f;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public int priority { get; set; } = 128;

        public bool loop { get; set; }

        // True from Play until Stop, or until the clip's length has passed when it does not loop. Sound runs
        // on unscaled time, as Unity's does.
        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.unscaledTime - _startTime < clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _playing = true;
            _startTime = Time.unscaledTime + delay;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
