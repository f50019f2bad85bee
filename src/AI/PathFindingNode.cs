/*
 * A graph node that draws its links as editor gizmos, pruning links to destroyed nodes as it
 * draws, plus a Zenject pool that recycles nodes. Selecting a node draws a larger sphere, green
 * when exitNode is set and red otherwise. The pool detaches a node from its parent on despawn and
 * gives it an empty connection list on reuse, so a recycled node carries no old links.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class PathFindingNode : AStarNode
    {
        public bool exitNode;
        public NodeGraph parent;
        
        void OnDrawGizmos()
        {
           Gizmos.color = new Color(1,1,1,0.5f);
           // Walks backwards so that RemoveAt does not shift entries that are still to be visited.
           for (int i = connectedNodes.Count - 1; i >= 0; i--)
           {
               AStarNode connection = connectedNodes[i];
               if (connection == null)
               {
                   connectedNodes.RemoveAt(i);
                   continue;
               }
               Gizmos.DrawLine(transform.position, connection.transform.position);
           }
           Gizmos.DrawSphere(transform.position, 50);
        }
        
        void OnDrawGizmosSelected()
        {
            
            if (exitNode)
            {
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.red;
                
            }
            Gizmos.DrawSphere(transform.position, 70);
            Gizmos.color = Color.red;
            foreach (AStarNode connection in connectedNodes)
            {
                Gizmos.DrawLine(transform.position, connection.transform.position);
            }            
        }
        
        public class PathFindNodePool : MonoMemoryPool<PathFindingNode>
        {
            protected override void OnDespawned(PathFindingNode item)
            {
                item.transform.parent = null;
                base.OnDespawned(item);
            }

            protected override void Reinitialize(PathFindingNode node)
            {
                // A fresh list, so links from the node's last use are dropped.
                node.connectedNodes = new List<AStarNode>();
            }
        }
    }
}
