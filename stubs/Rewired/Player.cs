// Stand-in for Rewired's Player: action values come only from SetButton / SetAxis (tests or the start);
// a value set during frame N is read from frame N+1 on (Time.frameCount), and "down" means it turned
// positive in the frame being read. Holds the player's controller maps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        internal const int SystemId = 9999999;

        sealed class ActionValue
        {
            float value, previous;
            int from;

            internal float At(int frame) => frame >= from ? value : previous;

            internal void Set(float v)
            {
                previous = At(Time.frameCount);
                value = v;
                from = Time.frameCount + 1;
            }
        }

        readonly Dictionary<int, ActionValue> values = new Dictionary<int, ActionValue>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public string name { get; }
        public bool isPlaying { get; set; } = true;
        public ControllerHelper controllers { get; }

        public void SetButton(int actionId, bool pressed, Controller source = null) => SetAxis(actionId, pressed ? 1f : 0f, source);

        /// <summary>Sets an action's value; source (default the keyboard) becomes the last active controller.</summary>
        public void SetAxis(int actionId, float value, Controller source = null)
        {
            if (!values.TryGetValue(actionId, out ActionValue v)) values[actionId] = v = new ActionValue();
            v.Set(value);
            controllers.lastActive = source ?? ReInput.controllers.Keyboard;
        }

        internal float ValueAt(int actionId, int frame) => values.TryGetValue(actionId, out ActionValue v) ? v.At(frame) : 0f;

        static int Id(string actionName) => ReInput.mapping.GetAction(actionName)?.id ?? -1;

        public float GetAxis(int actionId) => ValueAt(actionId, Time.frameCount);
        public float GetAxis(string actionName) => GetAxis(Id(actionName));
        public bool GetButton(int actionId) => GetAxis(actionId) > 0f;
        public bool GetButton(string actionName) => GetButton(Id(actionName));
        public bool GetNegativeButton(string actionName) => GetAxis(actionName) < 0f;
        public bool GetButtonDown(int actionId) => GetButton(actionId) && ValueAt(actionId, Time.frameCount - 1) <= 0f;
        public bool GetButtonDown(string actionName) => GetButtonDown(Id(actionName));

        public sealed class ControllerHelper
        {
            internal Controller lastActive;

            internal ControllerHelper() { }

            public MapHelper maps { get; } = new MapHelper();

            public Controller GetLastActiveController() => lastActive;

            public sealed class MapHelper
            {
                internal readonly List<ControllerMap> list = new List<ControllerMap>();

                internal MapHelper() { }

                public IEnumerable<ControllerMap> GetAllMapsInCategory(int categoryId) => list.Where(m => m.categoryId == categoryId).ToList();

                /// <summary>Makes the player's (empty) map for that controller, category and layout, replacing one there was.</summary>
                public ControllerMap LoadMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool startEnabled = true)
                {
                    list.RemoveAll(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);
                    var map = new ControllerMap(controllerType, controllerId, categoryId, layoutId) { enabled = startEnabled };
                    list.Add(map);
                    return map;
                }

                /// <summary>Enables or disables the maps of every controller in that map category and layout (by name).</summary>
                public void SetMapsEnabled(bool state, string categoryName, string layoutName)
                {
                    int categoryId = ReInput.mapping.MapCategoryId(categoryName);
                    foreach (ControllerMap map in list)
                        if (map.categoryId == categoryId && map.layoutId == ReInput.mapping.LayoutId(map.controllerType, layoutName)) map.enabled = state;
                }
            }
        }
    }
}
