// Stand-in for Rewired's InputManager component: on Awake, player 0 gets its key bindings.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        /// <summary>Bindings of player 0, e.g. action 7 to "Left Mouse Button" (from the prefab's JSON).</summary>
        public List<ActionElementMap> bindings = new List<ActionElementMap>();

        private void Awake()
        {
            List<ActionElementMap> maps = ReInput.players.GetPlayer(0).controllers.maps.Maps;
            maps.Clear();
            maps.AddRange(bindings);
        }
    }
}
