/*
 * Finds a route through a set of AStarNodes, with edge costs shaped by a Tactic's node scores.
 * FindPath snaps the start and end positions to their nearest nodes and hands them to AStar. AStar
 * expands the open node with the lowest estimate and walks cameFrom links back once the end node
 * appears as a neighbour. The caller's IAgentContext is shared with the search: its Agent is
 * overwritten with each neighbour before scoring and is left holding the last one scored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class AStarPathfinding : MonoBehaviour
    {
        /// <summary>
        /// Needs at least one node, since nodes[0] seeds both choices; the Vector2 positions widen
        /// to z = 0, so a node's z still adds to its distance.
        /// </summary>
        public static List<AStarNode> FindPath(Vector2 startPos, Vector2 endPos, Tactic tactic,
            List<AStarNode> nodes, IAgentContext agentContext)
        {
            var minStartNodeDist = float.MaxValue;
            var minEndNodeDist = float.MaxValue;
            var startNode = nodes[0];
            var endNode = nodes[0];
            foreach (var node in nodes)
            {
                var dist = Vector3.Distance(node.transform.position, startPos);
                // Strict comparisons keep the earliest node on a tie, for both start and end.
                if (dist < minStartNodeDist)
                {
                    startNode = node;
                    minStartNodeDist = dist;
                }

                var endDist = Vector3.Distance(node.transform.position, endPos);
                if (endDist < minEndNodeDist)
                {
                    endNode = node;
                    minEndNodeDist = endDist;
                }
            }

            // When both positions snap to one node, the route is that node alone and no search
            // runs.
            if (startNode == endNode)
            {
                return new List<AStarNode>(){startNode};
            }
            
            return AStar(nodes, startNode, endNode, tactic, agentContext);
        }

        /// <summary>
        /// Returns null if either end is null, a start-to-end list including both when a route
        /// exists, and an empty list when the open set runs out without reaching end.
        /// </summary>
        public static List<AStarNode> AStar(List<AStarNode> nodes, AStarNode start, AStarNode end, Tactic currentTactic, IAgentContext agentContext)
        {
            if (start == null || end == null)
            {
                return null;
            }
            // A node's path to itself is the node alone, not a round trip through a neighbour.
            if (start == end)
            {
                return new List<AStarNode> { start };
            }

            // cameFrom maps each node to the node it was reached from; costSoFar holds the cost so far;
            // estimatedCost holds the value used to pick the next node.
            var cameFrom = new Dictionary<AStarNode, AStarNode>();
            var costSoFar = new Dictionary<AStarNode, float>()
            {
                {start, 0}
            };
            var estimatedCost = new Dictionary<AStarNode, float>()
            {
                {start, Vector2.Distance(start.transform.position, end.transform.position)}
            };

            var open = new HashSet<AStarNode>{start};
            var closed = new HashSet<AStarNode>();

            while (open.Count > 0)
            {
                float minValue = float.MaxValue;
                // Linear scan of the open set for the lowest estimatedCost, so each step costs O(open).
                var toExamine = open.First();

                foreach (var node in open)
                {
                    if (minValue > estimatedCost[node])
                    {
                        minValue = estimatedCost[node];
                        toExamine = node;
                    }
                }
                
                open.Remove(toExamine);
                closed.Add(toExamine);

                foreach (var connectedNode in toExamine.connectedNodes)
                {
                    // end is accepted the first time it shows up as a neighbour, and the route
                    // returned runs through the node being expanded at that moment; end itself
                    // never enters the open or closed sets.
                    if (connectedNode == end)
                    {
                        var path = new List<AStarNode>{connectedNode};
                        AStarNode current = toExamine;
                        // Walks parent links back to start, which has no entry in cameFrom, then
                        // reverses into start-to-end order.
                        while (current != null)
                        {
                            path.Add(current);
                            if (cameFrom.ContainsKey(current))
                            {
                                current = cameFrom[current];
                            }
                            else
                            {
                                current = null;
                            }

                        }
                        path.Reverse();
                        return path;
                    }

                    if (closed.Contains(connectedNode))
                    {
                        continue;
                    }

                    // With no tactic, every edge costs its length times 0.1.
                    var nodeScore = 0f;
                    if (currentTactic != null)
                    {
                        agentContext.Agent = connectedNode.gameObject;
                        nodeScore = currentTactic.GetNodeScore(agentContext);
                        // Inverting the score makes high-scoring nodes cheap: an edge of length 10
                        // into a node scored 0.5 costs 10 × (0.5 + 0.1) = 6, into one scored 1
                        // costs 1, and into one scored 0 costs 11.
                        nodeScore = 1f - nodeScore;
                    }

                    var possibleCost = costSoFar[toExamine] + Vector2.Distance(toExamine.transform.position, connectedNode.transform.position) * (nodeScore + 0.1f);
                    if (!open.Contains(connectedNode))
                    {
                       open.Add(connectedNode);
                       // The MaxValue placeholders make the relaxation below succeed for a newly
                       // seen node, since any finite possibleCost is lower.
                       estimatedCost.Add(connectedNode, float.MaxValue);
                       cameFrom.Add(connectedNode, toExamine);
                       costSoFar.Add(connectedNode, float.MaxValue);
                    }

                    // costSoFar, the weighted cost so far, is relaxed with estimatedCost, which adds the
                    // straight distance to end at the lowest factor, 0.1, so it never overestimates.
                    if (costSoFar[connectedNode] > possibleCost)
                    {
                        costSoFar[connectedNode] = possibleCost;
                        estimatedCost[connectedNode] = possibleCost + Vector2.Distance(connectedNode.transform.position, end.transform.position) * 0.1f;
                        cameFrom[connectedNode] = toExamine;
                    }
                }
            }

            return new List<AStarNode>();
        }
    }
}
