// Stands in for UnityEngine AudioSource, AudioClip, AudioListener and AudioSettings: playback state kept against a clock; no sound is made.
using System.Diagnostics;

namespace UnityEngine
{
    public sealed class AudioSettings
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        /// <summary>
        /// Seconds of the audio clock since the program started.
        /// </summary>
        public static double dspTime
        {
            get { return _clock.Elapsed.TotalSeconds; }
        }
    }

    /// <summary>
    /// A clip no one can load is a blank one: it has no samples and lasts no time.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private int _samples;
        private int _frequency = 44100;

        public float length
        {
            get { return _frequency > 0 ? (float)_samples / _frequency : 0f; }
        }

        public int samples
        {
            get { return _samples; }
        }

        public int frequency
        {
            get { return _frequency; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>
    /// Plays against AudioSettings.dspTime: a clip that is not looped stops once its length has
    /// passed, and its position goes back to the start.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _playing;
        private bool _paused;
        private double _startDspTime;
        private double _pausedPosition;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused && !HasEnded(); }
        }

        public float time
        {
            get { return (float)Position(); }
            set
            {
                _pausedPosition = value;
                _startDspTime = AudioSettings.dspTime - value;
            }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(Position() * clip.frequency) : 0; }
        }

        private double Length()
        {
            return clip != null ? clip.length : 0.0;
        }

        private bool HasEnded()
        {
            if (!_playing || loop)
            {
                return false;
            }
            return AudioSettings.dspTime - _startDspTime >= Length() && AudioSettings.dspTime >= _startDspTime;
        }

        private double Position()
        {
            if (!_playing || HasEnded())
            {
                return 0.0;
            }
            if (_paused)
            {
                return _pausedPosition;
            }
            var elapsed = System.Math.Max(0.0, AudioSettings.dspTime - _startDspTime);
            var length = Length();
            return length > 0.0 ? elapsed % length : 0.0;
        }

        public void Play()
        {
            PlayScheduled(AudioSettings.dspTime);
        }

        public void PlayScheduled(double time)
        {
            _playing = true;
            _paused = false;
            _startDspTime = time;
        }

        /// <summary>
        /// A one-shot plays beside the source's own clip and leaves its state alone.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _pausedPosition = Position();
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startDspTime = AudioSettings.dspTime - _pausedPosition;
            }
        }
    }
}
