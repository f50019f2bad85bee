/*
 * Keeps one WaitForSeconds per distinct duration and a single shared WaitForFixedUpdate, so
 * repeated coroutine waits reuse the same instruction objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    /// <summary>
    /// Shared yield instructions, so coroutines do not allocate one per wait.
    /// </summary>
    public static class Yielders
    {
        private static readonly Dictionary<float, WaitForSeconds> _waits = new Dictionary<float, WaitForSeconds>();

        public static readonly WaitForFixedUpdate FixedUpdate = new WaitForFixedUpdate();

        public static WaitForSeconds Get(float seconds)
        {
            WaitForSeconds wait;
            // The key is the exact float, so 0.1f and 0.1000001f become separate entries, and
            // entries are never removed.
            if (!_waits.TryGetValue(seconds, out wait))
            {
                wait = new WaitForSeconds(seconds);
                _waits[seconds] = wait;
            }
            return wait;
        }
    }
}
