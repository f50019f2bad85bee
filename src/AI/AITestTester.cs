/*
 * Draws editor gizmos that preview how a Tactic rates the child nodes of the scene's NodeGraph
 * against the PlayerController. With score off, each node is painted by whether the tactic's
 * weight for it is zero. With score on, each node is scored with the nearest other actor and the
 * player as context, and the best node becomes the target. AStarPathfinding.FindPath then draws
 * the route from this object to that target. Both modes look up the graph and player on every draw
 * and skip drawing when either of them, or the tactic, is missing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class AITestTester : MonoBehaviour
    {
        public Tactic tactic;
        public bool score;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawCube(transform.position, Vector3.one * 200);

            if (!score)
            {
                //paint tiles that are within agent tactic for indication it would use it
                Gizmos.color = Color.red;
                var nodeGraph = FindObjectOfType<NodeGraph>();
                var player = FindObjectOfType<PlayerController>();
                if (nodeGraph != null && player != null && tactic != null)
                {
                    for (int i = 0; i < nodeGraph.transform.childCount; ++i)
                    {
                        // Each child stands in as the agent, so the tactic is asked whether it
                        // would apply at that node; any nonzero weight, positive or negative,
                        // paints green.
                        Gizmos.color = tactic.GetWeight(new AgentContext(nodeGraph.transform.GetChild(i).gameObject, player.gameObject)) == 0 ? Color.red : Color.green;

                        Gizmos.DrawCube(nodeGraph.transform.GetChild(i).position, Vector3.one * 200);
                    }
                }
            }
            else
            {
                Gizmos.color = Color.red;
                var nodeGraph = FindObjectOfType<NodeGraph>();
                var player = FindObjectOfType<PlayerController>();
                if (nodeGraph != null && player != null && tactic != null)
                {
                    var min = float.MaxValue;
                    GameObject closestObject = null;
                    // closestObject stays null when Actors is null or holds only the player, and
                    // that null is passed on as ClosestAgent.
                    if (nodeGraph.Actors != null)
                    {
                        foreach (var agent in nodeGraph.Actors)
                        {
                            if (agent != this && agent.gameObject != player.gameObject)
                            {
                                // Vector2.Distance drops z, so the nearest actor is judged on the
                                // x-y plane; the strict test keeps the earlier actor on a tie.
                                var dist = Vector2.Distance(transform.position, agent.transform.position);

                                if (dist < min)
                                {
                                    closestObject = agent.gameObject;
                                    Debug.Log(closestObject);
                                    min = dist;
                                }
                            }
                        }
                    }
                  

                    var positiveNodes = new List<PathFindingNode>();
                    var currentTarget = nodeGraph.transform.GetChild(0).position;
                    // max starts at 0, so if no node scores above zero the target stays on child
                    // 0; among equal top scores the first child wins.
                    float max = 0;
                    for (int i = 0; i < nodeGraph.transform.childCount; ++i)
                    {
                        var weight = tactic.GetNodeScore(new AgentContext()
                        {
                            Agent = nodeGraph.transform.GetChild(i).gameObject,
                            ClosestAgent = closestObject,
                            Opponent = player.gameObject
                        });
                        if (max < weight)
                        {
                            max = weight;
                            currentTarget = nodeGraph.transform.GetChild(i).transform.position;
                        }

                        // The cube's edge scales with the score: a node scoring 0.5 draws at 100,
                        // and one scoring 0 draws nothing visible.
                        Gizmos.DrawCube(nodeGraph.transform.GetChild(i).position, Vector3.one * 200 * weight);

                        positiveNodes.Add(nodeGraph.transform.GetChild(i).GetComponent<PathFindingNode>());
                    }

                    // This context has no Agent; AStar writes each neighbour it scores into Agent,
                    // so this object changes during the search.
                    var path = AStarPathfinding.FindPath(transform.position,currentTarget, tactic, positiveNodes.Cast<AStarNode>().ToList(), new AgentContext()
                    {
                        ClosestAgent = closestObject,
                        Opponent = player.gameObject,
                    });
                    Gizmos.color = Color.cyan;
                    foreach (var p in path)
                    {
                        Gizmos.DrawCube(p.transform.position, Vector3.one * 100);
                    }
                }
            }
        }
    }
}
