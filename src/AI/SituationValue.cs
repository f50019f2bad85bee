/*
 * Measures one chosen relation between a node object and the player or the other actors as a plain
 * float; situations without a case return 0.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class SituationValue
    {
        public static float SituationValueCalc(SituationEnum situation, GameObject node, GameObject player, GameObject[] actors)
        {
            var returnValue = 0f;
            switch (situation)
            {
                case SituationEnum.DistanceFromOpponent:
                    
                    // Vector2 drops the z axis, so only the x-y distance counts.
                    returnValue = Vector2.Distance(player.transform.position, node.transform.position);
                    break;
                case SituationEnum.OpponentFacing:
                    // Gives the angle in degrees, 0 to 180, between the player's rotated local
                    // down axis and the direction from node to player; coincident positions give a
                    // zero direction and 90 degrees.
                    returnValue = Vector2.Dot(player.transform.rotation * new Vector2(0f, -1f), (player.transform.position - node.transform.position).normalized);
                    returnValue = Mathf.Acos(returnValue) * Mathf.Rad2Deg;
                    
                    break;
                case SituationEnum.FacingOpponent:
                    // The same angle with the roles swapped: the node's down axis against the
                    // direction from the player to the node.
                    returnValue = Vector2.Dot(node.transform.rotation * new Vector2(0f,-1f), (node.transform.position - player.transform.position).normalized);
                    returnValue = Mathf.Acos(returnValue) * Mathf.Rad2Deg;
                    break;
                case SituationEnum.DistanceFromOtherActors:
                    // Gives the nearest other actor's distance divided by 1000; an empty array
                    // gives 0, and an array holding only the node gives float.MaxValue.
                    if (actors.Length > 0)
                    {
                        var distance = float.MaxValue;
                        foreach(var actor in actors)
                        {
                            if (actor != node)
                            {
                                var testDistance = (Vector2.Distance(node.transform.position, actor.transform.position)/1000.0f);
                                if (testDistance < distance)
                                {
                                    distance = testDistance;
                                }
                            }
                        }

                        returnValue = distance;
                    }
                    break;
            }

            return returnValue;
        }
    }
}
