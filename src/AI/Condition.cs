/*
 * Measures one fact about an IAgentContext, chosen by the serialized Type field. Each instance
 * builds a table from ConditionType to a function, and Evaluate looks up Type and runs it. Results
 * are raw degrees, distances or percentages, or the flag values passed straight through from the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    [Serializable]
    public class Condition
    {
        public ConditionType Type;

        private readonly Dictionary<ConditionType, Func<IAgentContext, float>> _conditionTypes;

        public Condition()
        {
            _conditionTypes = new Dictionary<ConditionType, Func<IAgentContext, float>>()
            {
                {ConditionType.DistanceFromOpponent, context => DistanceBetween(context.Agent, context.Opponent)},
                {ConditionType.DistanceFromAgents, context => DistanceBetween(context.Agent, context.ClosestAgent)},
                {ConditionType.AgentsAngleRelativeToOpponent, (context) => AngleBetweenFacing(context.Agent, context.Opponent)},
                {ConditionType.OpponentsAngleRelativeToAgent, (context) => AngleBetweenFacing(context.Opponent, context.Agent)},
                {ConditionType.DistanceFromLandmarks, (context) => DistanceBetween(context.Agent, context.ClosestLandmark)},
                {ConditionType.HullRemaining, (context) => context.PercentageHullRemaining},
                {ConditionType.LineOfSight, (context) => LineOfSight(context.Agent, context.Opponent)},
                {ConditionType.CantRam, (context)=> context.CantRamAttack},
                {ConditionType.CantMelee, (context)=> context.CantMeleeAttack},
                {ConditionType.HasRammed, (context)=> context.HasRammed},
                {ConditionType.HasMeleeAttacked, (context)=> context.HasMeleeAttacked},
            };
        }

        private float AngleBetweenFacing(GameObject theSubject, GameObject theObject)
        {
            // The subject's facing is its local down axis, compared with the vector from the
            // object to the subject; Vector2.Angle gives an unsigned result from 0 to 180 degrees.
            return Vector2.Angle(theSubject.transform.rotation * Vector2.down, (theSubject.transform.position - theObject.transform.position).normalized);
        }

        private float DistanceBetween(GameObject theSubject, GameObject theObject)
        {
            if (theSubject == null || theObject == null)
            {
                // A missing object, such as a null ClosestLandmark, reads as distance 0.
                return 0;
            }
            return Vector3.Distance(theSubject.transform.position, theObject.transform.position);
        }

        private float LineOfSight(GameObject origin, GameObject target)
        {
            Vector2 dir = target.transform.position - origin.transform.position;
            var cast = Physics2D.RaycastAll(origin.transform.position, dir, dir.magnitude).ToList();

            // Returns 1 when the ray meets exactly one collider, or exactly two with the first on
            // the origin, since one hit is then removed; any other count gives 0.
            if (cast.Count > 1)
            {
                if (cast[0].transform == origin.transform)
                {
                    cast.RemoveAt(1);
                }
            }
            if (cast.Count == 1)
            {
                return 1;
            }

            return 0;
        }

        public float Evaluate(IAgentContext agentContext)
        {
            // A Type missing from the table makes the lookup throw KeyNotFoundException.
            return _conditionTypes[Type].Invoke(agentContext);
        }
        

    }

}
