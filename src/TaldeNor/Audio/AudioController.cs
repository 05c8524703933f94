using UnityEngine;

namespace TaldeNor.Audio
{
    /// <summary>
    /// One sound loaded by AudioManager: its clip, the settings it was loaded with and the source
    /// it plays on. The sound's category (effect or music) picks which master volume scales it.
    /// </summary>
    public class AudioController
    {
        private readonly string _path;
        private AudioClip _clip;

        public AudioController(string path, AudioSource audioSource, bool isMusic, float volume, float pitch)
        {
            _path = path;
            AudioSource = audioSource;
            IsMusic = isMusic;
            Volume = volume;
            Pitch = pitch;
            PlayVolume = 1f;
        }

        public AudioSource AudioSource { get; private set; }

        /// <summary>
        /// The volume it was loaded with; a play's volume is a share of it.
        /// </summary>
        public float Volume { get; private set; }

        public bool IsMusic { get; private set; }

        public float Pitch { get; private set; }

        /// <summary>
        /// The share of Volume that the current play or the last fade asked for.
        /// </summary>
        public float PlayVolume { get; set; }

        public AudioClip Clip
        {
            get
            {
                if (_clip == null)
                {
                    _clip = Resources.Load<AudioClip>(_path);
                }
                return _clip;
            }
        }
    }
}
