/*
 * Describes, as properties, what an AI agent knows of itself and its surroundings: its tags, hull
 * percentage, attack-state values, the nearest agent and landmark, its opponent and the current
 * node graph. Only Agent can be set; everything else is read-only.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Galdelio.Assets.Code.Galdelio.AI
{
    public interface IAgentContext
    {
        IEnumerable<AgentTag> Tags { get; }
        int PercentageHullRemaining { get; }
        float CantRamAttack { get; }
        float HasRammed { get; }
        float HasMeleeAttacked { get; }

        float CantMeleeAttack { get; }


        GameObject Agent { get; set; }
        GameObject Opponent { get; }
        GameObject ClosestAgent { get; }
        GameObject ClosestLandmark { get; }

        NodeGraph CurrentNodeGraph { get; }
    }
}
