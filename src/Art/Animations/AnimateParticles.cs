/*
 * Stops and starts a set of particle systems together, with an option to begin stopped.
 */
using ModestTree;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
    public class AnimateParticles : MonoBehaviour
    {
        public ParticleSystem[] Particles;
        public bool StartEnabled = true;
        
        void Awake()
		{
            // With StartEnabled off, every system is stopped in Awake, before any frame updates.
            if (!StartEnabled)
            {
                Particles.ForEach(x => x.Stop());
            }
		}
		
        public void StopParticles()
        {
            Particles.ForEach(x => x.Stop());
        }

        public void StartParticles()
        {
            Particles.ForEach(x => x.Play());
        }
        
    }
}
