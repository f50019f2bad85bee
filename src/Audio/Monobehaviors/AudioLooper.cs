/*
 * Plays a looping clip with a configurable start and stop: an abrupt cut, a volume fade, or a
 * one-shot intro or outro clip overlapped with the loop. ToggleAudio is the entry point and acts
 * only when the requested state differs from the last one. Fades are coroutines on the main
 * source. Every new start or stop first halts running coroutines, so only one ramp changes the
 * volume at a time. Intro and outro clips play on a second AudioSource added in Awake.
 */
using System.Collections;
using ModestTree;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Audio.Classes;
using Galdelio.Assets.Code.Galdelio.Audio.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine.Serialization;
using UnityEngine.Audio;
using Time = UnityEngine.Time;

namespace Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors
{
	[RequireComponent(typeof(AudioSource))]
	public class AudioLooper : MonoBehaviour
	{
        public ClipIOType IntroType;
		public float FadeIn;
		public AudioClip IntroClip;
		public AudioClip MainClip;
        public ClipIOType OutroType;
		public float FadeOut;
		public AudioClip OutroClip;
		public bool PlayOnAwake;

		AudioSource _audioSource;
		AudioSource _audioPoolSource;

		bool _isPlaying;

		/// <summary>
		/// Holds the main source's volume as set before Awake, which fades and cuts treat as full
		/// volume.
		/// </summary>
		float _maxVolume;

		/// <summary>
		/// Sets how many seconds the intro overlaps the loop, and the length of the fade under an
		/// outro clip.
		/// </summary>
		float _crossfadeTime = 2.5f;

		void Awake()
		{
			_audioSource = GetComponent<AudioSource>();
            _audioSource.playOnAwake = false;
            _audioSource.loop = true;
			_maxVolume = _audioSource.volume;

            // The second source is created only when a clip-based intro or outro is chosen, and
            // those paths rely on it existing.
            if (IntroType == ClipIOType.PlayClip || OutroType == ClipIOType.PlayClip)
		    {
		        SetPoolSource();
		    }
		}

		void SetPoolSource()
		{
		    _audioPoolSource = gameObject.AddComponent<AudioSource>();
		    // Copies the 3D and routing settings so intro and outro clips sound from the same
		    // place and through the same mixer group as the loop.
		    _audioPoolSource.spatialBlend = _audioSource.spatialBlend;
		    _audioPoolSource.rolloffMode = _audioSource.rolloffMode;
		    _audioPoolSource.minDistance = _audioSource.minDistance;
		    _audioPoolSource.maxDistance = _audioSource.maxDistance;
		    _audioPoolSource.volume = _maxVolume;
            _audioPoolSource.playOnAwake = false;
		    _audioPoolSource.outputAudioMixerGroup = _audioSource.outputAudioMixerGroup;
		}

		void Start()
		{
			if (PlayOnAwake)
				ToggleAudio(true);
		}

        public void SetPitch(float pitch)
        {
            _audioSource.pitch = pitch;
        }

		public void ToggleAudio(bool shouldPlay)
		{
			if (shouldPlay && !_isPlaying)
				StartAudio ();
			if (!shouldPlay && _isPlaying)
				StopAudio ();

			_isPlaying = shouldPlay;
		}
		
		void StartAudio()
		{
			switch (IntroType)
			{
			    case ClipIOType.Cut:
					StartMain ();
					break;
                case ClipIOType.Fade:
					StopAllCoroutines ();
					StartCoroutine (FadeInAndPlay (FadeIn));
					break;
                case ClipIOType.PlayClip:
					StartWithClip ();
					break;
			}
		}

		void StartWithClip(){
            _audioPoolSource.PlayOneShot(IntroClip);
            StopAllCoroutines();
            // The loop starts _crossfadeTime before the intro ends. A 10 s intro starts the loop
            // at 7.5 s, and it reaches full volume at 10 s.
            StartCoroutine(CrossfadeIntroClip(IntroClip.length - _crossfadeTime));
		}

		IEnumerator FadeInAndPlay(float fadeIn)
		{
			var elapsed = 0f;

			_audioSource.clip = MainClip;
            _audioSource.Play ();

			// If the fade length is 0 or less, the loop is skipped and the volume stays wherever
			// it was last left.
			while(elapsed < fadeIn)
			{
				elapsed += Time.fixedDeltaTime;
				_audioSource.volume = Mathf.Lerp (0f, _maxVolume, elapsed / FadeIn);
				yield return null;
			}
		}

		IEnumerator CrossfadeIntroClip(float waitTime){
			yield return Yielders.Get (waitTime);

			var elapsed = 0f;

			_audioSource.clip = MainClip;
			_audioSource.Play ();

			while(elapsed < _crossfadeTime)
			{
				elapsed += Time.fixedDeltaTime;
				_audioSource.volume = Mathf.Lerp (0f, _maxVolume, elapsed / _crossfadeTime);
				yield return null;
			}
		}

		IEnumerator FadeOutAndStop(float fadeOut)
		{
			var elapsed = 0f;

			// Fading from the current volume lets a stop interrupt a half-finished fade-in without
			// a jump.
			var curVol = _audioSource.volume;

			while(elapsed < fadeOut)
			{
				elapsed += Time.deltaTime;
				_audioSource.volume = Mathf.Lerp (curVol, 0f, elapsed / fadeOut);
				yield return null;
			}

			_audioSource.Stop ();
		}

		void StartMain(){
			// A fade out still running from the last stop would silence and stop the loop.
			StopAllCoroutines ();
			_audioSource.clip = MainClip;
			_audioSource.volume = _maxVolume;
			// This also resets pitch to 1, undoing any earlier SetPitch call.
			_audioSource.pitch = 1f;
			_audioSource.Play ();
		}

		void StopAudio()
		{
			switch (OutroType)
			{
				case ClipIOType.Cut:
					_audioSource.Stop ();
					break;
				case ClipIOType.Fade:
					StopAllCoroutines ();
					StartCoroutine (FadeOutAndStop (FadeOut));
					break;
				case ClipIOType.PlayClip:
					StopWithClip ();
					break;
			}
		}

		void StopWithClip(){
			_audioPoolSource.PlayOneShot (OutroClip);
		    StopAllCoroutines();
		    StartCoroutine(FadeOutAndStop(_crossfadeTime));
		}
	}
}
