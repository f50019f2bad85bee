/*
 * Unity asset holding the configured passions and a separate wander passion; both getters return
 * the serialized fields directly, so unassigned ones come back null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [CreateAssetMenu(fileName = "PassionLibrary", menuName = "Galdelio Objects/AI/Passion Library", order = 4)]
    public class PassionLibrary : ScriptableObject, IPassionLibrary
    {
        public Passion[] Passions;
        public Passion WanderPassion;

        public IEnumerable<Passion> GetPassions()
        {
            return Passions;
        }

        public Passion GetWanderPassion()
        {
            return WanderPassion;
        }
    }
}
