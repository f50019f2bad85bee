/*
 * Breaks a terrain piece. BlowUp turns off every Collider2D on the object, hides the Terrain
 * visual and plays the destruction effect, then destroys the whole GameObject once that effect
 * reports completion.
 */
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using UnityEngine;
using ModestTree;

namespace Galdelio.Assets.Code.Galdelio.Art.Interactions
{
    /// <summary>
    /// Can be destroyed by agent weaponry
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class DestructableTerrain : MonoBehaviour
    {
        Collider2D[] _colliders;

        public GameObject Terrain;
        public VFXTrigger Destruction;

        void Awake()
        {
            _colliders = GetComponents<Collider2D>();
        }

        public void BlowUp()
        {
            _colliders.ForEach(x => x.enabled = false);

            Terrain.SetActive(false);
            // The callback is set before Trigger because Trigger can invoke it at once when the
            // effect has no particle systems.
            Destruction.OnCompleted = () =>
            {
                Destroy(gameObject);
            };

            Destruction.Trigger();
        }
    }
}
