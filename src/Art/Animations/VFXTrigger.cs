/*
 * Plays a sound and shows an effect container once, then polls each frame until every listed
 * particle system has stopped before invoking OnCompleted. Later Trigger calls do nothing.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
	public class VFXTrigger : MonoBehaviour
	{
        public RandomClip Sound;
		public GameObject FXContainer;
        public ParticleSystem[] Particles;
		public Action OnCompleted;

		bool Triggered;

		public void Trigger()
		{
			if (Triggered)
				return;

			Triggered = true;
            if(Sound != null)
                Sound.PlayRandom();
			FXContainer.SetActive (true);
			StartCoroutine (WaitAndCallback());
		}

		IEnumerator WaitAndCallback()
		{
			// With an empty Particles array the loop is skipped, and OnCompleted runs inside
			// Trigger itself.
			while (Particles.Any(x => !x.isStopped))
			{
				yield return null;
			}

			if (OnCompleted != null)
				OnCompleted();
		}
	}
}
