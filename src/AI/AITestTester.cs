using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    /// <summary>
    /// Editor-only aid: draws tactic results over every child of the first NodeGraph found,
    /// relative to the first PlayerController found.
    /// </summary>
    public class AITestTester : MonoBehaviour
    {
        public Tactic tactic;
        public bool score;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawCube(transform.position, Vector3.one * 200);

            // With score off, each child node is shown green or red by whether the tactic weight
            // is non-zero; with score on, cube size follows the node score and the chosen route is
            // drawn.
            if (!score)
            {
                //paint tiles that are within agent tactic for indication it would use it
                Gizmos.color = Color.red;
                var findObjectOfType = FindObjectOfType<NodeGraph>();
                var findObjectOfType1 = FindObjectOfType<PlayerController>();
                if (findObjectOfType != null && findObjectOfType1 != null && tactic != null)
                {
                    for (int i = 0; i < findObjectOfType.transform.childCount; ++i)
                    {
                        Gizmos.color = tactic.GetWeight(new AgentContext(findObjectOfType.transform.GetChild(i).gameObject, findObjectOfType1.gameObject)) == 0 ? Color.red : Color.green;

                        Gizmos.DrawCube(findObjectOfType.transform.GetChild(i).position, Vector3.one * 200);
                    }
                }
            }
            else
            {
                Gizmos.color = Color.red;
                var findObjectOfType = FindObjectOfType<NodeGraph>();
                var findObjectOfType1 = FindObjectOfType<PlayerController>();
                if (findObjectOfType != null && findObjectOfType1 != null && tactic != null)
                {
                    var min = float.MaxValue;
                    GameObject closestObject = null;
                    if (findObjectOfType.Actors != null)
                    {
                        foreach (var agent in findObjectOfType.Actors)
                        {
                            // Skips this component and the player so the closest agent is another
                            // ship.
                            if (agent != this && agent.gameObject != findObjectOfType1.gameObject)
                            {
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
                    // Defaults to the first child so a target exists even when no score beats
                    // zero; this throws if the graph has no children.
                    var currentTarget = findObjectOfType.transform.GetChild(0).position;
                    float max = 0;
                    for (int i = 0; i < findObjectOfType.transform.childCount; ++i)
                    {
                        var weight = tactic.GetNodeScore(new AgentContext()
                        {
                            Agent = findObjectOfType.transform.GetChild(i).gameObject,
                            ClosestAgent = closestObject,
                            Opponent = findObjectOfType1.gameObject
                        });
                        // Strict comparison keeps the first node on ties, and a node scoring zero
                        // never replaces the default target.
                        if (max < weight)
                        {
                            max = weight;
                            currentTarget = findObjectOfType.transform.GetChild(i).transform.position;
                        }

                        // Cube size scales with the score, so a zero score draws nothing and a
                        // score of 0.5 gives a 100 unit cube.
                        Gizmos.DrawCube(findObjectOfType.transform.GetChild(i).position, Vector3.one * 200 * weight);

                        // Assumes every child carries a PathFindingNode; a child without one adds
                        // null and breaks the cast and path search.
                        positiveNodes.Add(findObjectOfType.transform.GetChild(i).GetComponent<PathFindingNode>());
                    }

                    // The context has no Agent set here; the pathfinder fills it with each node it
                    // scores.
                    var path = AStarPathfinding.FindPath(transform.position,currentTarget, tactic, positiveNodes.Cast<AStarNode>().ToList(), new AgentContext()
                    {
                        ClosestAgent = closestObject,
                        Opponent = findObjectOfType1.gameObject,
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
