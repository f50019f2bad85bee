using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class AStarPathfinding : MonoBehaviour
    {
        /// <summary>
        /// Snaps both positions to their nearest nodes before searching. nodes must be non-empty,
        /// because the first entry is the fallback.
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

            // Both positions snap to one node, so the route is that node alone.
            if (startNode == endNode)
            {
                return new List<AStarNode>(){startNode};
            }
            
            return AStar(nodes, startNode, endNode, tactic, agentContext);
        }

        /// <summary>
        /// Returns null if either end is missing, an empty list if end is unreachable, otherwise
        /// the node list from start to end.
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

            // nf maps each node to the node it was reached from; rd holds the cost so far; rdm
            // holds the value used to pick the next node.
            var nf = new Dictionary<AStarNode, AStarNode>();
            var rd = new Dictionary<AStarNode, float>()
            {
                {start, 0}
            };
            var rdm = new Dictionary<AStarNode, float>()
            {
                {start, Vector2.Distance(start.transform.position, end.transform.position)}
            };

            var open = new HashSet<AStarNode>{start};
            var closed = new HashSet<AStarNode>();

            while (open.Count > 0)
            {
                float minValue = float.MaxValue;
                // Linear scan of the open set for the lowest rdm, so each step costs O(open).
                var toExamine = open.First();

                foreach (var node in open)
                {
                    if (minValue > rdm[node])
                    {
                        minValue = rdm[node];
                        toExamine = node;
                    }
                }
                
                open.Remove(toExamine);
                closed.Add(toExamine);

                foreach (var connectedNode in toExamine.connectedNodes)
                {
                    // Returns as soon as end is a neighbour, without comparing other routes into
                    // end.
                    if (connectedNode == end)
                    {
                        var temp = new List<AStarNode>{connectedNode};
                        AStarNode current = toExamine;
                        // Walks parent links back to start, which has no entry in nf, then
                        // reverses into start-to-end order.
                        while (current != null)
                        {
                            temp.Add(current);
                            if (nf.ContainsKey(current))
                            {
                                current = nf[current];
                            }
                            else
                            {
                                current = null;
                            }

                        }
                        temp.Reverse();
                        return temp;
                    }

                    if (closed.Contains(connectedNode))
                    {
                        continue;
                    }

                    var nodeScore = 0f;
                    if (currentTactic != null)
                    {
                        // Writes into the caller's context, so Agent keeps the last scored node
                        // after the search.
                        agentContext.Agent = connectedNode.gameObject;
                        nodeScore = currentTactic.GetNodeScore(agentContext);
                        // Inverts the score so better nodes cost less; with score 1 the factor
                        // is 0.1 and with score 0 it is 1.1.
                        nodeScore = 1f - nodeScore;
                    }

                    var possibleRd = rd[toExamine] + Vector2.Distance(toExamine.transform.position, connectedNode.transform.position) * (nodeScore + 0.1f);
                    if (!open.Contains(connectedNode))
                    {
                       open.Add(connectedNode);
                       rdm.Add(connectedNode, float.MaxValue);
                       nf.Add(connectedNode, toExamine);
                       rd.Add(connectedNode, float.MaxValue);
                    }

                    // rd, the weighted cost so far, is relaxed with rdm, which adds the straight
                    // distance to end at the lowest factor, 0.1, so it never overestimates.
                    if (rd[connectedNode] > possibleRd)
                    {
                        rd[connectedNode] = possibleRd;
                        rdm[connectedNode] = possibleRd + Vector2.Distance(connectedNode.transform.position, end.transform.position) * 0.1f;
                        nf[connectedNode] = toExamine;
                    }
                }
            }

            return new List<AStarNode>();
        }
    }
}
