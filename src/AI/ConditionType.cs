/*
 * Names the conditions used in AI decisions; None is -1, so the default value 0 is
 * DistanceFromOpponent, not None.
 */
namespace Galdelio.Assets.Code.Galdelio.AI
{
    public enum ConditionType
    {
        DistanceFromOpponent,
        DistanceFromAgents,
        DistanceFromLandmarks,
        OpponentsAngleRelativeToAgent,
        AgentsAngleRelativeToOpponent,
        HullRemaining,
        LineOfSight,
        CantRam,
        CantMelee,
        HasRammed,
        HasMeleeAttacked,
        None = -1
    }
}
