/*
 * Turns an actor's engine loops on and off from movement values it is given, and plays hit and
 * death sounds. Once TriggerDeath runs, both loops are stopped, Update stops touching them and
 * later hits are silent. Nothing here clears that state.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Managers
{
	public class ActorAudioManager : MonoBehaviour
	{
		public float Turn;
		public float Acceleration;
		public float Thrust;
		public bool Armed;

		bool _dead;

		public AudioLooper Forward;
		public AudioLooper Turning;
		public RandomClip Hit;
        public RandomClip Death;

		public void SetProperties(float rotation, float acelleration, float thrust)
		{
			Turn = rotation;
			Acceleration = acelleration;
			Thrust = thrust;
		}

		public void TriggerHit(){
			if (_dead)
				return;

			if (Hit != null)
				Hit.PlayRandom();
		}

		public void TriggerDeath()
		{
			_dead = true;

			if (Death !=  null)
				Death.PlayRandom();

			if (Forward != null)
				Forward.ToggleAudio(false);

			if (Turning != null)
				Turning.ToggleAudio(false);
		}
		
		void Update () {
			if (_dead)
				return;

			if (Forward !=  null)
				Forward.ToggleAudio(Math.Abs(Acceleration) > 0.1f);

			if (Turning !=  null)
			{
				// Turning audio plays if either thrust or turn exceeds 0.1 in magnitude, so Turn
				// 0.05 with Thrust -0.2 still plays it.
				if (Math.Abs(Thrust) > 0.1f) 
					Turning.ToggleAudio (true);
				else if (Math.Abs (Turn) > 0.1f) 
					Turning.ToggleAudio (true);
				else
					Turning.ToggleAudio (false);
			}
			
		}
	}
}
