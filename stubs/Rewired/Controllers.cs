// Stand-in for Rewired's controllers: keyboard, mouse, joysticks (with vibration motors) and custom
// controllers (axis values kept), and the controller template interfaces. No device gives input.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20,
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }

    public abstract class Controller
    {
        internal Controller(ControllerType type, int id, string name)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }

        public ControllerType type { get; }
        public int id { get; }
        public string name { get; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
    }

    /// <summary>A gamepad with two vibration motors; a timed vibration ends after its duration (unscaled time).</summary>
    public sealed class Joystick : Controller
    {
        readonly float[] level = new float[2];
        readonly float[] until = new float[2];

        internal Joystick(int id, string name) : base(ControllerType.Joystick, id, name) { }

        /// <summary>
        /// Always true in this stub, whatever the device; Rewired reports whether the connected
        /// joystick can vibrate.
        /// </summary>
        public bool supportsVibration => true;

        /// <summary>
        /// Fixed at two motors here, where Rewired gives the device's own motor count.
        /// </summary>
        public int vibrationMotorCount => level.Length;

        public float GetVibration(int motorIndex)
        {
            if (motorIndex < 0 || motorIndex >= level.Length) return 0f;
            return until[motorIndex] > 0f && Time.unscaledTime >= until[motorIndex] ? 0f : level[motorIndex];
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration, bool stopOtherMotors)
        {
            if (motorIndex < 0 || motorIndex >= level.Length) return;
            if (stopOtherMotors) System.Array.Clear(level, 0, level.Length);
            level[motorIndex] = Mathf.Clamp01(motorLevel);
            until[motorIndex] = duration > 0f ? Time.unscaledTime + duration : 0f;
        }
    }

    public sealed class CustomController : Controller
    {
        readonly Dictionary<int, float> axes = new Dictionary<int, float>();

        internal CustomController(int id, string name) : base(ControllerType.Custom, id, name) { }

        /// <summary>
        /// The value is only stored, and nothing in this stub reads it back, whereas Rewired feeds
        /// custom controller axes into the players' actions.
        /// </summary>
        public void SetAxisValue(int index, float value)
        {
            axes[index] = value;
        }
    }

    public sealed class ControllerStatusChangedEventArgs : System.EventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.name;
            controllerId = controller.id;
            controllerType = controller.type;
        }

        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }
}
