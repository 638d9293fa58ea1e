// Stand-in for Rewired's ReInput: its input data is read from the generated RewiredConsts classes
// (actions with their categories and descriptive names, map categories, layouts, players, custom
// controllers); it holds the players, the controllers and the user data store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Rewired
{
    public static class ReInput
    {
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        static ReInput()
        {
            Start();
            // Each Resetting event builds new helpers, so players, action values, maps and
            // joysticks added earlier are dropped, while handlers on the static events stay
            // attached.
            UnityEngine.EngineLoop.Resetting += Start;
            // Set once and never cleared, so isReady is true from first use; in Rewired it stays
            // false until the Input Manager has initialized.
            isReady = true;
        }

        /// <summary>A new start: players, maps, controllers and the user data store as the input data makes them.</summary>
        static void Start()
        {
            mapping = new MappingHelper();
            controllers = new ControllerHelper();
            players = new PlayerHelper();
            userDataStore = new UserDataStore();
        }

        public static bool isReady { get; }
        public static MappingHelper mapping { get; private set; }
        public static ControllerHelper controllers { get; private set; }
        public static PlayerHelper players { get; private set; }
        public static UserDataStore userDataStore { get; private set; }

        /// <summary>The public constants of RewiredConsts.{typeName}, with their values.</summary>
        internal static IEnumerable<(FieldInfo field, object value)> Consts(string typeName)
        {
            // Reflection over the generated constants takes the place of the Input Manager's data,
            // so anything the constants do not hold, such as action types and map bindings, starts
            // at its default.
            Type type = typeof(ReInput).Assembly.GetType("RewiredConsts." + typeName);
            if (type == null) return Enumerable.Empty<(FieldInfo, object)>();
            return type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral).Select(f => (f, f.GetRawConstantValue()));
        }

        public sealed class MappingHelper
        {
            readonly List<InputAction> actions = new List<InputAction>();
            readonly Dictionary<string, int> mapCategories = new Dictionary<string, int>();

            internal MappingHelper()
            {
                var actionCategories = new List<string>();
                foreach (var (field, value) in Consts("Action"))
                {
                    var info = field.GetCustomAttribute<Dev.ActionIdFieldInfoAttribute>();
                    if (info == null) continue;
                    if (!actionCategories.Contains(info.categoryName)) actionCategories.Add(info.categoryName);
                    actions.Add(new InputAction((int)value, field.Name, info.friendlyName, actionCategories.IndexOf(info.categoryName)));
                }
                foreach (var (field, value) in Consts("Category")) mapCategories[field.Name] = (int)value;
            }

            public InputAction GetAction(int actionId) => actions.Find(a => a.id == actionId);

            public InputAction GetAction(string actionName) => actions.Find(a => a.name == actionName);

            /// <summary>Action categories are numbered in the order they first appear in the data.</summary>
            public IEnumerable<InputAction> UserAssignableActionsInCategory(int categoryId, bool sortByActionId)
            {
                var found = actions.Where(a => a.categoryId == categoryId && a.userAssignable);
                return (sortByActionId ? found.OrderBy(a => a.id) : found).ToList();
            }

            internal int MapCategoryId(string name) => mapCategories.TryGetValue(name ?? "", out int id) ? id : -1;

            /// <summary>Layout names match in any case, as the game names them ("default", "azerty").</summary>
            internal int LayoutId(ControllerType type, string name)
            {
                foreach (var (field, value) in Consts("Layout+" + (type == ControllerType.Custom ? "CustomController" : type.ToString())))
                    if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase)) return (int)value;
                return -1;
            }
        }

        public sealed class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();
            readonly List<CustomController> customControllers = new List<CustomController>();
            int nextJoystickId;

            internal ControllerHelper()
            {
                foreach (Type type in typeof(ReInput).Assembly.GetType("RewiredConsts.CustomController")?.GetNestedTypes() ?? Type.EmptyTypes)
                {
                    var consts = type.GetFields().Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => f.GetRawConstantValue());
                    if (consts.TryGetValue("sourceId", out object id)) customControllers.Add(new CustomController((int)id, consts.TryGetValue("name", out object name) ? (string)name : type.Name));
                }
            }

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<CustomController> CustomControllers => customControllers.AsReadOnly();

            /// <summary>Connects a gamepad (for tests and the start); raises ControllerConnectedEvent.</summary>
            public Joystick AddJoystick(string name)
            {
                // Joysticks exist here only when added this way. Their ids count up from zero and
                // are not reused after RemoveJoystick.
                var joystick = new Joystick(nextJoystickId++, name);
                joysticks.Add(joystick);
                ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
                return joystick;
            }

            /// <summary>Disconnects a gamepad; raises ControllerPreDisconnectEvent first.</summary>
            public void RemoveJoystick(Joystick joystick)
            {
                if (!joysticks.Contains(joystick)) return;
                ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
                joysticks.Remove(joystick);
            }
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> all = new List<Player>();

            internal PlayerHelper()
            {
                foreach (var (field, value) in Consts("Player"))
                {
                    if (field.IsDefined(typeof(Dev.PlayerIdFieldInfoAttribute))) all.Add(new Player((int)value, field.Name));
                }
            }

            /// <summary>The players without the System player.</summary>
            public IList<Player> Players => all.Where(p => p.id != Player.SystemId).ToList().AsReadOnly();

            internal IEnumerable<Player> AllPlayers => all;

            public Player GetPlayer(int playerId) => all.Find(p => p.id == playerId);
        }
    }
}
