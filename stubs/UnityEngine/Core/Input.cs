// Stand-in for Unity's legacy UnityEngine.Input, KeyCode and Cursor: state the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _heldLastFrame = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Vector2 _pendingScroll;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool anyKey => _held.Count > 0;

        /// <summary>Host: presses or releases a key (mouse buttons are KeyCode.Mouse0..6); seen from the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) _held.Add(key);
            else _held.Remove(key);
        }

        /// <summary>Host: scroll amount delivered on the next frame.</summary>
        public static void AddScroll(Vector2 delta) => _pendingScroll += delta;

        /// <summary>Host: sets a named axis (e.g. "Horizontal").</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        // Called by EngineLoop at the start of each frame.
        internal static void NewFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (var k in _held)
            {
                if (!_heldLastFrame.Contains(k)) _down.Add(k);
            }
            foreach (var k in _heldLastFrame)
            {
                if (!_held.Contains(k)) _up.Add(k);
            }
            _heldLastFrame.Clear();
            _heldLastFrame.UnionWith(_held);
            mouseScrollDelta = _pendingScroll;
            _pendingScroll = Vector2.zero;
        }

        internal static void Reset()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _heldLastFrame.Clear();
            _axes.Clear();
            _pendingScroll = Vector2.zero;
            mouseScrollDelta = Vector2.zero;
            mousePosition = Vector3.zero;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
