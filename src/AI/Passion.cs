using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    /// <summary>
    /// What an agent does when it has no opponent: head for a node until CompletionCondition is met,
    /// then go on to NextPassion.
    /// </summary>
    [CreateAssetMenu(fileName = "Passion", menuName = "Galdelio Objects/AI/Passion", order = 3)]
    public class Passion : ScriptableObject
    {
        public string Name;
        public AgentTag[] Tags;
        public int BaseWeight = 10;
        public Test CompletionCondition;
        public Passion NextPassion;
        public bool DespawnOnFinish;

        /// <summary>
        /// When set, the target node is picked on a neighbouring graph instead of the agent's own.
        /// </summary>
        public bool LeaveGraph;
    }
}
