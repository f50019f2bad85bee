// Stand-in only (not Rewired API): the host's way to feed Rewired actions.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Holds, releases and presses actions by id or name. Changes made between frames show in the next
    /// frame: GetButtonDown is true on the frame a hold begins, GetButtonUp on the frame it ends, and
    /// Press holds for exactly one frame.
    /// </summary>
    public static class HostInput
    {
        internal class ActionState
        {
            public float Value;
            public bool Down;
            public bool Up;
            public float Pending;
            public bool PressOnce;
        }

        private static readonly Dictionary<(int, int), ActionState> States = new Dictionary<(int, int), ActionState>();
        private static int _frame = -1;

        public static void Hold(int actionId, float value = 1f, int playerId = 0)
        {
            Advance();
            ActionState state = Get(playerId, actionId);
            state.Pending = value;
            state.PressOnce = false;
        }

        public static void Hold(string actionName, float value = 1f, int playerId = 0)
        {
            Hold(ReInput.ActionId(actionName), value, playerId);
        }

        public static void Release(int actionId, int playerId = 0)
        {
            Hold(actionId, 0f, playerId);
        }

        public static void Release(string actionName, int playerId = 0)
        {
            Hold(actionName, 0f, playerId);
        }

        /// <summary>Down for one frame, released the frame after.</summary>
        public static void Press(int actionId, int playerId = 0)
        {
            Hold(actionId, 1f, playerId);
            Get(playerId, actionId).PressOnce = true;
        }

        public static void Press(string actionName, int playerId = 0)
        {
            Press(ReInput.ActionId(actionName), playerId);
        }

        /// <summary>Releases everything and forgets the players; EngineLoop.Reset calls it.</summary>
        public static void Reset()
        {
            States.Clear();
            ReInput.players.Clear();
            _frame = -1;
        }

        internal static ActionState State(int playerId, int actionId)
        {
            Advance();
            return Get(playerId, actionId);
        }

        private static ActionState Get(int playerId, int actionId)
        {
            ReInput.players.GetPlayer(playerId);
            if (!States.TryGetValue((playerId, actionId), out ActionState state))
                States[(playerId, actionId)] = state = new ActionState();
            return state;
        }

        /// <summary>
        /// On a read or a feed, steps through every frame since the last one: the fed values become
        /// the current ones in the frame after the feed, whether anything reads them or not.
        /// </summary>
        private static void Advance()
        {
            while (_frame < Time.frameCount)
            {
                _frame++;
                foreach (ActionState state in States.Values)
                {
                    float before = state.Value;
                    state.Value = state.Pending;
                    if (state.PressOnce)
                    {
                        state.Pending = 0f;
                        state.PressOnce = false;
                    }
                    state.Down = before == 0f && state.Value != 0f;
                    state.Up = before != 0f && state.Value == 0f;
                }
            }
        }
    }
}
