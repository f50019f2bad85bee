// Stand-in for Unity's UnityEngine.AudioSource: playback state only (no sound). The position runs on the audio
// clock (the frame loop's unscaled time), so a non-looping clip stops being played after its length / pitch.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_SpatialBlend;

        public bool playOnAwake = true;
        public bool mute;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool bypassEffects;
        public float panStereo;

        [System.NonSerialized] private bool _playing;
        [System.NonSerialized] private bool _paused;
        [System.NonSerialized] private float _startClock;
        [System.NonSerialized] private float _startPos;
        [System.NonSerialized] private List<float> _oneShotEnds;

        /// <summary>Assigning another clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_Clip != value)
                {
                    Stop();
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { Rebase(); m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { Rebase(); m_Loop = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return (_playing && !_paused) || OneShots.Count > 0;
            }
        }

        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get
            {
                Advance();
                return _playing ? Wrap(Position()) : 0f;
            }
            set
            {
                Advance();
                _startPos = Mathf.Max(0f, value);
                _startClock = Mathf.Max(_startClock, AudioListener.Clock);
            }
        }

        private List<float> OneShots
        {
            get { return _oneShotEnds ?? (_oneShotEnds = new List<float>()); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        /// <summary>Counts as playing during the delay; the position starts moving after it.</summary>
        public void PlayDelayed(float delay)
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            _playing = true;
            _paused = false;
            _startPos = 0f;
            _startClock = AudioListener.Clock + Mathf.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>Sounds alongside the main clip until its length has passed; Stop cuts it.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            var speed = Mathf.Abs(m_Pitch);
            // The end time is fixed from the pitch at the moment of the call, so a later pitch
            // change does not lengthen or shorten this one-shot here, as it would in Unity.
            OneShots.Add(speed > 0f ? AudioListener.Clock + clip.length / speed : float.PositiveInfinity);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _startPos = 0f;
            OneShots.Clear();
        }

        public void Pause()
        {
            Advance();
            if (_playing && !_paused)
            {
                _startPos = Position();
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startClock = Mathf.Max(_startClock, AudioListener.Clock);
            }
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private float Position()
        {
            if (_paused)
            {
                return _startPos;
            }
            // A negative pitch moves the position forward here at the pitch's absolute speed,
            // whereas Unity plays the clip backwards.
            return _startPos + Mathf.Max(0f, AudioListener.Clock - _startClock) * Mathf.Abs(m_Pitch);
        }

        private float Wrap(float position)
        {
            var length = m_Clip != null ? m_Clip.length : 0f;
            return m_Loop && length > 0f ? position % length : Mathf.Min(position, length);
        }

        /// <summary>Ends what has run out and stops a source that is no longer active and enabled.</summary>
        private void Advance()
        {
            if (!isActiveAndEnabled)
            {
                if (_playing || OneShots.Count > 0)
                {
                    Stop();
                }
                return;
            }
            var now = AudioListener.Clock;
            OneShots.RemoveAll(end => end <= now);
            if (_playing && !_paused && (m_Clip == null || (!m_Loop && Position() >= m_Clip.length)))
            {
                _playing = false;
                _startPos = 0f;
            }
        }

        /// <summary>Restarts the position count from here, before pitch or loop change.</summary>
        private void Rebase()
        {
            Advance();
            if (_playing && !_paused)
            {
                var clock = AudioListener.Clock;
                if (clock > _startClock)
                {
                    _startPos = Wrap(Position());
                    _startClock = clock;
                }
            }
        }
    }
}
