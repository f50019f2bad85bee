// Stand-in for Rewired's InputManager component: while it runs, ReInput is ready and player 0 gets its key bindings.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        internal static InputManager Current;

        /// <summary>Bindings of player 0, e.g. action 7 to "Left Mouse Button" (from the prefab's JSON).</summary>
        public List<ActionElementMap> bindings = new List<ActionElementMap>();

        private void Awake()
        {
            Current = this;
            List<ActionElementMap> maps = ReInput.players.GetPlayer(0).controllers.maps.Maps;
            maps.Clear();
            maps.AddRange(bindings);
        }

        private void OnDestroy()
        {
            if (Current == this)
                Current = null;
        }
    }
}
