// Stand-in for Rewired's ReInput, Player, InputAction, ActionElementMap and ActionIdFieldInfo: actions read from the
// [ActionIdFieldInfo] constants, input fed by the host through HostInput.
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
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public class InputAction
    {
        internal InputAction(int id, string name, string descriptiveName)
        {
            this.id = id;
            this.name = name;
            this.descriptiveName = descriptiveName;
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
    }

    /// <summary>Binds an action to a controller element, e.g. the keyboard key named "Space".</summary>
    [Serializable]
    public class ActionElementMap
    {
        public int actionId;
        public string elementIdentifierName;
        public ControllerType controllerType;
    }

    /// <summary>Entry point: whether an InputManager is running, the players and the actions.</summary>
    public static class ReInput
    {
        static ReInput()
        {
            EngineLoop.Resetting += HostInput.Reset;
        }

        public static bool isReady => InputManager.Current != null;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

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

        public class MappingHelper
        {
            private List<InputAction> _actions;

            /// <summary>Every action declared by an [ActionIdFieldInfo] constant in the loaded assemblies.</summary>
            public IEnumerable<InputAction> Actions => _actions ?? (_actions = FindActions());

            public InputAction GetAction(int actionId)
            {
                return Actions.FirstOrDefault(a => a.id == actionId);
            }

            public InputAction GetAction(string actionName)
            {
                return Actions.FirstOrDefault(a => a.name == actionName);
            }

            private static List<InputAction> FindActions()
            {
                var list = new List<InputAction>();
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
                        var info = field.GetCustomAttribute<Dev.ActionIdFieldInfo>();
                        if (info != null && field.IsLiteral)
                            list.Add(new InputAction((int)field.GetRawConstantValue(), field.Name, info.friendlyName));
                    }
                }
                return list;
            }
        }
    }

    /// <summary>One player's actions. Values change only between frames (see HostInput).</summary>
    public class Player
    {
        internal Player(int id)
        {
            this.id = id;
            name = "Player" + id;
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        public float GetAxis(int actionId) => HostInput.State(id, actionId).Value;
        public float GetAxis(string actionName) => GetAxis(ActionId(actionName));
        public float GetAxisRaw(int actionId) => GetAxis(actionId);
        public float GetAxisRaw(string actionName) => GetAxis(actionName);
        public bool GetButton(int actionId) => GetAxis(actionId) != 0f;
        public bool GetButton(string actionName) => GetButton(ActionId(actionName));
        public bool GetButtonDown(int actionId) => HostInput.State(id, actionId).Down;
        public bool GetButtonDown(string actionName) => GetButtonDown(ActionId(actionName));
        public bool GetButtonUp(int actionId) => HostInput.State(id, actionId).Up;
        public bool GetButtonUp(string actionName) => GetButtonUp(ActionId(actionName));
        public bool GetAnyButton() => HostInput.Any(id, s => s.Value != 0f);
        public bool GetAnyButtonDown() => HostInput.Any(id, s => s.Down);

        internal static int ActionId(string actionName)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null)
                throw new ArgumentException("No Rewired action named " + actionName);
            return action.id;
        }

        public class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();
        }

        /// <summary>The player's element maps (filled from the InputManager's bindings).</summary>
        public class MapHelper
        {
            internal readonly List<ActionElementMap> Maps = new List<ActionElementMap>();

            public ActionElementMap GetFirstElementMapWithAction(int actionId, bool skipDisabledMaps)
            {
                return Maps.FirstOrDefault(m => m.actionId == actionId);
            }

            public ActionElementMap GetFirstElementMapWithAction(string actionName, bool skipDisabledMaps)
            {
                return GetFirstElementMapWithAction(ActionId(actionName), skipDisabledMaps);
            }

            public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId, bool skipDisabledMaps)
            {
                return Maps.Where(m => m.actionId == actionId);
            }
        }
    }
}
