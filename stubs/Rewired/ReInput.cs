// Stand-in for Rewired's ReInput (the input plug-in's entry point), plus the host-side input API.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        // One action's button state: frames of press and release, unscaled time of the press.
        class Button { public int down = -1, up = -1; public float since; }

        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<ControllerType, Controller> controllerOf = new Dictionary<ControllerType, Controller>();
        static ControllerType lastType = ControllerType.Keyboard;
        static readonly PlayerHelper helper = new PlayerHelper();

        public static bool isReady => true;
        public static PlayerHelper players => helper;

        public sealed class PlayerHelper
        {
            readonly Player player0 = new Player();
            internal PlayerHelper() { }
            public Player GetPlayer(int playerId) => playerId == 0 ? player0 : null;
        }

        // Host API. A press is seen from the frame about to run (Down on that frame); a release made
        // before the press was seen by any frame takes effect one frame later, so a tap still counts.
        public static void Press(string action)
        {
            if (!buttons.TryGetValue(action, out Button b)) buttons[action] = b = new Button();
            if (b.down >= 0 && (b.up < 0 || b.up > Time.frameCount)) { b.up = -1; return; }
            b.down = Time.frameCount; b.up = -1; b.since = Time.unscaledTime;
        }

        public static void Release(string action)
        {
            if (!buttons.TryGetValue(action, out Button b) || b.down < 0 || b.up >= 0) return;
            b.up = b.down == Time.frameCount ? Time.frameCount + 1 : Time.frameCount;
        }

        public static void SetAxis(string action, float value) => axes[action] = value;

        public static void SetLastController(ControllerType type) => lastType = type;

        internal static void ResetState()
        {
            buttons.Clear(); axes.Clear(); lastType = ControllerType.Keyboard;
        }

        internal static bool Held(string action) =>
            buttons.TryGetValue(action, out Button b) && IsHeld(b);

        static bool IsHeld(Button b) =>
            b.down >= 0 && b.down <= Time.frameCount && (b.up < 0 || Time.frameCount < b.up);

        internal static bool Down(string action) =>
            buttons.TryGetValue(action, out Button b) && b.down == Time.frameCount && IsHeld(b);

        internal static bool Up(string action) =>
            buttons.TryGetValue(action, out Button b) && b.up == Time.frameCount;

        internal static bool LongPress(string action) =>
            buttons.TryGetValue(action, out Button b) && IsHeld(b) && Time.unscaledTime - b.since >= 1f - 1e-4f;

        internal static bool AnyDown()
        {
            foreach (string action in buttons.Keys) if (Down(action)) return true;
            return false;
        }

        internal static float Axis(string action) => axes.TryGetValue(action, out float v) ? v : 0f;

        internal static Controller LastController()
        {
            if (!controllerOf.TryGetValue(lastType, out Controller c)) controllerOf[lastType] = c = new Controller(lastType);
            return c;
        }
    }
}
