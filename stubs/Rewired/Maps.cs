// Stand-in for Rewired's input data types: actions, controller maps and their element maps (bindings)
// with replacement in place.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum InputActionType
    {
        Axis,
        Button,
    }

    public enum Pole
    {
        Positive,
        Negative,
    }

    [System.Flags]
    public enum ModifierKeyFlags
    {
        /// <summary>
        /// Only None is defined in this stub, while Rewired's flags also name the modifier keys.
        /// </summary>
        None = 0,
    }

    /// <summary>An action of the input data; the type and pole names may be set by the start.</summary>
    public sealed class InputAction
    {
        internal InputAction(int id, string name, string descriptiveName, int categoryId)
        {
            this.id = id;
            this.name = name;
            this.descriptiveName = descriptiveName;
            this.categoryId = categoryId;
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
        public int categoryId { get; }
        public bool userAssignable { get; set; } = true;
        public InputActionType type { get; set; }
        public string positiveDescriptiveName { get; set; } = "";
        public string negativeDescriptiveName { get; set; } = "";
    }

    public sealed class ActionElementMap
    {
        internal ActionElementMap(int id)
        {
            this.id = id;
        }

        public int id { get; }
        public int actionId { get; internal set; }
        public Pole axisContribution { get; internal set; }
        /// <summary>
        /// A binding here holds only a key and its modifiers; Rewired's element maps also identify
        /// mouse and joystick elements.
        /// </summary>
        public KeyCode keyCode { get; internal set; }
        public ModifierKeyFlags modifierKeyFlags { get; internal set; }
    }

    /// <summary>The bindings of one controller in one map category and layout.</summary>
    public sealed class ControllerMap
    {
        static int nextId, nextElementMapId;
        internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        internal ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
        {
            id = nextId++;
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }

        public int id { get; }
        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public int categoryId { get; }
        public int layoutId { get; }
        public bool enabled { get; set; }

        public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId) => elementMaps.Where(m => m.actionId == actionId).ToList();

        public bool CreateElementMap(int actionId, Pole axisContribution, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags)
        {
            return ReInput.mapping.GetAction(actionId) != null && Set(AddElementMap(nextElementMapId), actionId, axisContribution, keyCode, modifierKeyFlags);
        }

        /// <summary>Rebinds the element map with that id, which keeps its id; false when there is none.</summary>
        public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags)
        {
            return Set(elementMaps.Find(m => m.id == elementMapId), actionId, axisContribution, keyCode, modifierKeyFlags);
        }

        internal ActionElementMap AddElementMap(int elementMapId)
        {
            var map = new ActionElementMap(elementMapId);
            elementMaps.Add(map);
            if (nextElementMapId <= elementMapId) nextElementMapId = elementMapId + 1;
            return map;
        }

        internal static bool Set(ActionElementMap map, int actionId, Pole axisContribution, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags)
        {
            if (map == null || ReInput.mapping.GetAction(actionId) == null) return false;
            map.actionId = actionId;
            map.axisContribution = axisContribution;
            map.keyCode = keyCode;
            map.modifierKeyFlags = modifierKeyFlags;
            return true;
        }
    }
}
