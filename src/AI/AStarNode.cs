/*
 * A pathfinding vertex; AStar follows only a node's own connectedNodes list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class AStarNode : MonoBehaviour
    {
        public List<AStarNode> connectedNodes;
        
    }
}
