/*
 * Moves an effect object to a point, then plays its optional random sound and particle system
 * there. Play uses the parent's position, or the object's own position when it has no parent.
 */
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
	public class TriggerSoundAndAnimation : MonoBehaviour
	{
		public RandomClip Sound;
		public ParticleSystem Particles;

		Transform _trans;
		Transform _parentTrans;

		void Awake()
		{
			_trans = GetComponent<Transform>();
			_parentTrans = _trans.parent ?? _trans;
		}

		public void Play(float strengthMod)
		{			
			PlayAtLocation(_parentTrans.position, strengthMod);
		}

		public void PlayAtLocation(Vector3 position, float strengthMod)
		{
			_trans.position = position;
			if (Sound != null)
				Sound.PlayRandom (strengthMod);
			if (Particles)
				Particles.Play();
		}
	}
}
