/*
 * An asset holding the tactic list; GetTactics hands back the serialized array itself as the
 * source that TacticService draws from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [CreateAssetMenu(fileName = "TacticLibrary", menuName = "Galdelio Objects/AI/Tactic Library", order = 1)]
    public class TacticLibrary : ScriptableObject, ITacticLibrary
    {
        public Tactic[] Tactics;
        
        public IEnumerable<Tactic> GetTactics()
        {
            return Tactics;
        }
    }
}
