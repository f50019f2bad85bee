using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    /// <summary>
    /// A scene's path-finding graph: its child nodes, the actors moving on it, and (as an AStarNode)
    /// links to the neighbouring graphs.
    /// </summary>
    public class NodeGraph : AStarNode
    {
        /// <summary>
        /// How far from the graph's centre a point still belongs to it.
        /// </summary>
        public float Radius;

        public List<Actor> Actors = new List<Actor>();

        private PathFindingNode[] _nodes;

        public PathFindingNode[] Nodes => _nodes ?? RefreshNodes();

        public IEnumerable<PathFindingNode> ExitNodes => Nodes.Where(x => x.exitNode);

        /// <summary>
        /// Re-reads the child nodes (after nodes are added or removed) and makes this graph their parent.
        /// </summary>
        public PathFindingNode[] RefreshNodes()
        {
            _nodes = GetComponentsInChildren<PathFindingNode>();
            foreach (var node in _nodes)
            {
                node.parent = this;
            }
            return _nodes;
        }

        public void RegisterActor(Actor actor)
        {
            if (!Actors.Contains(actor))
            {
                Actors.Add(actor);
            }
        }

        public void Unregister(Actor actor)
        {
            Actors.Remove(actor);
        }

        public bool Contains(Vector2 point)
        {
            return Vector2.Distance(transform.position, point) <= Radius;
        }

        /// <summary>
        /// Null when the graph has no nodes.
        /// </summary>
        public PathFindingNode GetClosestNode(Vector3 position)
        {
            PathFindingNode closest = null;
            var closestDistance = float.MaxValue;
            foreach (var node in Nodes)
            {
                var distance = Vector2.Distance(node.transform.position, position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = node;
                }
            }
            return closest;
        }
    }
}
