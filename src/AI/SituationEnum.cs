/*
 * Names four situations measured against an opponent or other actors, valued 0 to 3 in order.
 */
namespace Galdelio.Assets.Code.Galdelio.AI
{
    public enum SituationEnum
    {
        DistanceFromOpponent,
        FacingOpponent,
        OpponentFacing,
        DistanceFromOtherActors
    }
}
