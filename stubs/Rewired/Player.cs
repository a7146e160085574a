// Stand-in for Rewired's Player, Controller and ControllerType: reads the state the host set on ReInput.
namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public class Controller
    {
        internal Controller(ControllerType type) { this.type = type; }
        public ControllerType type { get; }
    }

    public class Player
    {
        internal Player() { controllers = new ControllerHelper(); }
        public ControllerHelper controllers { get; }

        public bool GetButton(string actionName) => ReInput.Held(actionName);
        public bool GetButtonDown(string actionName) => ReInput.Down(actionName);
        public bool GetButtonUp(string actionName) => ReInput.Up(actionName);
        public bool GetButtonLongPress(string actionName) => ReInput.LongPress(actionName);
        public bool GetAnyButtonDown() => ReInput.AnyDown();
        public float GetAxis(string actionName) => ReInput.Axis(actionName);
        /// <summary>
        /// This stub's StopVibration does nothing, unlike Rewired's, which stops vibration on the
        /// player's controllers.
        /// </summary>
        public void StopVibration() { }

        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }
            public Controller GetLastActiveController() => ReInput.LastController();
        }
    }
}
