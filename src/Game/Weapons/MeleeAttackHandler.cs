/*
 * Relays trigger contacts with Player- or Agent-tagged colliders to the AgentController's
 * MeleeAttack, only while it is trying to melee.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
    public class MeleeAttackHandler : MonoBehaviour
    {
        public AgentController AgentController;

        void OnTriggerEnter2D(Collider2D coll)
        {
            if (AgentController != null && AgentController.TryingToMelee)
            {
                if (coll.tag == "Player" || coll.tag == "Agent")
                {
                    AgentController.MeleeAttack(coll);
                }
            }
        }
    }

}
