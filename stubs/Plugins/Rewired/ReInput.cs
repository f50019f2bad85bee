// Stand-in for Rewired's ReInput, Player, ActionElementMap and ActionIdFieldInfo (members src/ calls): input is fed by
// the host through HostInput; action names come from the [ActionIdFieldInfo] constants.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Rewired.Dev
{
    /// <summary>Marks a generated constant as an action id (the constant's name is the action's name).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}

namespace Rewired
{
    /// <summary>Binds an action to a controller element, e.g. the key named "Space".</summary>
    [Serializable]
    public class ActionElementMap
    {
        public int actionId;
        public string elementIdentifierName;
    }

    public static class ReInput
    {
        private static Dictionary<string, int> _actionIds;

        static ReInput()
        {
            EngineLoop.Resetting += HostInput.Reset;
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper
        {
            private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!_players.TryGetValue(playerId, out Player player))
                    _players[playerId] = player = new Player(playerId);
                return player;
            }

            internal void Clear()
            {
                _players.Clear();
            }
        }

        /// <summary>
        /// The id of the action declared by the [ActionIdFieldInfo] constant of that name; the loaded
        /// assemblies are searched again when the name is not known yet.
        /// </summary>
        internal static int ActionId(string actionName)
        {
            if (_actionIds == null || !_actionIds.ContainsKey(actionName))
            {
                _actionIds = new Dictionary<string, int>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (FieldInfo field in types.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)))
                    {
                        if (field.IsLiteral && field.IsDefined(typeof(Dev.ActionIdFieldInfo)))
                            _actionIds[field.Name] = (int)field.GetRawConstantValue();
                    }
                }
            }
            if (!_actionIds.TryGetValue(actionName, out int id))
                throw new ArgumentException("No Rewired action named " + actionName);
            return id;
        }
    }

    /// <summary>One player's actions. Values change only between frames (see HostInput).</summary>
    public class Player
    {
        private readonly int _id;

        internal Player(int id)
        {
            _id = id;
        }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public float GetAxis(int actionId) => HostInput.State(_id, actionId).Value;
        public bool GetButton(int actionId) => GetAxis(actionId) != 0f;
        public bool GetButtonDown(int actionId) => HostInput.State(_id, actionId).Down;
        public bool GetButtonUp(int actionId) => HostInput.State(_id, actionId).Up;

        public class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();

            /// <summary>The player's element maps (player 0's come from the InputManager's bindings).</summary>
            public class MapHelper
            {
                internal readonly List<ActionElementMap> Maps = new List<ActionElementMap>();

                public ActionElementMap GetFirstElementMapWithAction(int actionId, bool skipDisabledMaps)
                {
                    return Maps.FirstOrDefault(m => m.actionId == actionId);
                }
            }
        }
    }
}
