/*
 * A mutable property bag implementing IAgentContext that carries the facts a Condition reads about
 * an agent, its opponent and its surroundings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class AgentContext : IAgentContext
    {
        public AgentContext()
        {
            
        }
        
        /// <summary>
        /// Sets only Agent and Opponent; every other property keeps its default, so Tags and the
        /// other objects start null.
        /// </summary>
        public AgentContext(GameObject agent, GameObject opponent)
        {
            Agent = agent;
            Opponent = opponent;
        }
        
        public IEnumerable<AgentTag> Tags { get; set; }
        public int PercentageHullRemaining { get; set; }
        public float CantRamAttack { get; set; }
        public float HasRammed { get; set; }

        public float CantMeleeAttack { get; set; }
        public float HasMeleeAttacked { get; set; }

        public GameObject Agent { get; set; }
        public GameObject Opponent { get; set; }
        public GameObject ClosestAgent { get; set; }
        public GameObject ClosestLandmark { get; set; }
        public NodeGraph CurrentNodeGraph { get; set; }
    }
}
