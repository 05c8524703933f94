using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace TaldeNor.Audio
{
    /// <summary>
    /// Loads the game's sounds and plays them on sources of its own object. Each loaded sound has
    /// its own source; PlayAudioNewInstance plays on a free spare source so one sound can overlap
    /// itself. The master volumes of effects and music scale every play, and a change reaches
    /// the sounds already playing. Fades run in Update over unscaled time, as sound does.
    /// The stand-in's AudioSource has no stereo panning, so the pan arguments are not applied.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private class Fade
        {
            public AudioController Audio;
            public float From;
            public float To;
            public float Duration;
            public float Elapsed;
            public bool Stop;
        }

        private readonly List<AudioController> _sounds = new List<AudioController>();
        private readonly Dictionary<AudioSource, float> _instanceVolumes = new Dictionary<AudioSource, float>();
        private readonly List<Fade> _fades = new List<Fade>();
        private float _volumeSoundFX = 1f;
        private float _volumeMusic = 1f;

        public float VolumeSoundFX
        {
            get { return _volumeSoundFX; }
            set
            {
                _volumeSoundFX = value;
                ApplyVolumes();
            }
        }

        public float VolumeMusic
        {
            get { return _volumeMusic; }
            set
            {
                _volumeMusic = value;
                ApplyVolumes();
            }
        }

        /// <summary>
        /// A sound effect from Resources/path. Preload reads its clip now, else on its first play.
        /// </summary>
        public AudioController LoadSoundFX(string path, bool preload, int priority, float volume, float pitch = 1f, float pan = 0f)
        {
            return Load(path, false, preload, priority, volume, pitch);
        }

        public AudioController LoadMusic(string path, int priority, float volume)
        {
            return Load(path, true, true, priority, volume, 1f);
        }

        /// <summary>
        /// Plays the sound from its start on its own source, at vol times its loaded volume,
        /// ending any fade on it.
        /// </summary>
        public void PlayAudio(AudioController audio, bool loop = false, float vol = 1f, float pan = 0f)
        {
            RemoveFade(audio);
            AudioSource source = audio.AudioSource;
            source.clip = audio.Clip;
            source.loop = loop;
            source.pitch = audio.Pitch;
            audio.PlayVolume = vol;
            source.volume = audio.Volume * vol * MasterVolume(audio);
            source.Play();
        }

        /// <summary>
        /// Plays the sound once more, over any play of it still running, after delay seconds, at
        /// vol times its loaded volume and pitch times its loaded pitch.
        /// </summary>
        public void PlayAudioNewInstance(AudioController audio, float vol = 1f, float delay = 0f, float pitch = 1f)
        {
            AudioSource source = null;
            foreach (AudioSource instance in _instanceVolumes.Keys)
            {
                if (!instance.isPlaying)
                {
                    source = instance;
                    break;
                }
            }
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            _instanceVolumes[source] = audio.Volume * vol;
            source.clip = audio.Clip;
            source.loop = false;
            source.priority = audio.AudioSource.priority;
            source.pitch = audio.Pitch * pitch;
            source.volume = audio.Volume * vol * _volumeSoundFX;
            source.PlayDelayed(delay);
        }

        public void StopAudio(AudioController audio)
        {
            RemoveFade(audio);
            audio.AudioSource.Stop();
        }

        /// <summary>
        /// Moves the sound's volume from where it is to vol times its loaded volume over
        /// duration seconds; stop ends the play when the fade is over.
        /// </summary>
        public void StartFade(AudioController audio, float vol, float duration, bool stop)
        {
            RemoveFade(audio);
            Fade fade = new Fade();
            fade.Audio = audio;
            fade.From = audio.AudioSource.volume;
            fade.To = vol;
            fade.Duration = duration;
            fade.Stop = stop;
            _fades.Add(fade);
        }

        private void Update()
        {
            for (int i = _fades.Count - 1; i >= 0; i--)
            {
                Fade fade = _fades[i];
                fade.Elapsed += Time.unscaledDeltaTime;
                float t = fade.Duration > 0f ? Mathf.Clamp01(fade.Elapsed / fade.Duration) : 1f;
                AudioController audio = fade.Audio;
                audio.AudioSource.volume = Mathf.Lerp(fade.From, audio.Volume * fade.To * MasterVolume(audio), t);
                if (t >= 1f)
                {
                    _fades.RemoveAt(i);
                    audio.PlayVolume = fade.To;
                    if (fade.Stop)
                    {
                        audio.AudioSource.Stop();
                    }
                }
            }
        }

        private AudioController Load(string path, bool isMusic, bool preload, int priority, float volume, float pitch)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.priority = priority;
            AudioController audio = new AudioController(path, source, isMusic, volume, pitch);
            if (preload)
            {
                source.clip = audio.Clip;
            }
            _sounds.Add(audio);
            return audio;
        }

        private float MasterVolume(AudioController audio)
        {
            return audio.IsMusic ? _volumeMusic : _volumeSoundFX;
        }

        private void RemoveFade(AudioController audio)
        {
            _fades.RemoveAll(fade => fade.Audio == audio);
        }

        /// <summary>
        /// Sounds being faded keep their fade; its end takes the new master volume.
        /// </summary>
        private void ApplyVolumes()
        {
            foreach (AudioController audio in _sounds)
            {
                if (!_fades.Exists(fade => fade.Audio == audio))
                {
                    audio.AudioSource.volume = audio.Volume * audio.PlayVolume * MasterVolume(audio);
                }
            }
            foreach (KeyValuePair<AudioSource, float> instance in _instanceVolumes)
            {
                instance.Key.volume = instance.Value * _volumeSoundFX;
            }
        }
    }
}
