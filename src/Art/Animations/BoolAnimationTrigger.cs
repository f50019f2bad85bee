/*
 * Fires one of two Animator triggers from a bool, choosing the on or the off trigger.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
    public class BoolAnimationTrigger : MonoBehaviour
    {
        public Animator Animator;
        public string OnTrigger;
        public string OffTrigger;

        public void TriggerAnimation(bool isOn)
        {
            // Does nothing unless both trigger names are set and an Animator is assigned, so a
            // half-configured component stays inert.
            if (string.IsNullOrEmpty(OnTrigger) || string.IsNullOrEmpty(OffTrigger))
            {
                return;
            }

            if (Animator == null)
            {
                return;
            }

            if (isOn)
            {
                Animator.SetTrigger(OnTrigger);
            }
            else
            {
                Animator.SetTrigger(OffTrigger);
            }
        }        
    }
}
