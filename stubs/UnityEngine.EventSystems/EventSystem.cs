// Stand-in for UnityEngine.EventSystems' UIBehaviour, EventSystem and BaseInputModule: selection with select/deselect
// events, and each frame the input module on the EventSystem's object processes; there is no raycasting.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }
        public BaseInputModule currentInputModule { get; private set; }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            currentInputModule = null;
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Sends OnDeselect to the old selection and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting || selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        /// <summary>Asks the current input module; without raycasting a module only knows what it sent its pointers into.</summary>
        public bool IsPointerOverGameObject() => currentInputModule != null && currentInputModule.IsPointerOverGameObject();

        /// <summary>The first active and enabled input module on this object processes the frame.</summary>
        void Update()
        {
            if (current != this) return;
            currentInputModule = null;
            foreach (var m in GetComponents<BaseInputModule>())
                if (m.isActiveAndEnabled) { currentInputModule = m; break; }
            if (currentInputModule != null) currentInputModule.Process();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        EventSystem _eventSystem;
        protected EventSystem eventSystem => _eventSystem != null ? _eventSystem : (_eventSystem = GetComponent<EventSystem>());

        public abstract void Process();
        PointerEventData _pointer;

        /// <summary>True while the pointer last handled by HandlePointerExitAndEnter is over an object.</summary>
        public bool IsPointerOverGameObject() => _pointer != null && _pointer.pointerEnter != null;

        protected BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);

        protected AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            var data = new AxisEventData(eventSystem) { moveDir = MoveDirection.None };
            if (new Vector2(x, y).sqrMagnitude >= moveDeadZone * moveDeadZone)
                data.moveDir = Mathf.Abs(x) > Mathf.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left) : (y > 0 ? MoveDirection.Up : MoveDirection.Down);
            return data;
        }

        /// <summary>Sends exit to the hovered objects no longer under the pointer and enter to the new ones, up to their common parent.</summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            _pointer = currentPointerData;
            if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget != null) return;
            Transform common = null;
            if (newEnterTarget != null && currentPointerData.pointerEnter != null)
                for (var t = newEnterTarget.transform; t != null && common == null; t = t.parent)
                    if (currentPointerData.pointerEnter.transform == t || currentPointerData.pointerEnter.transform.IsChildOf(t)) common = t;
            for (int i = currentPointerData.hovered.Count - 1; i >= 0; i--)
            {
                var go = currentPointerData.hovered[i];
                if (go != null && common != null && common.IsChildOf(go.transform)) continue;
                currentPointerData.hovered.RemoveAt(i);
                ExecuteEvents.Execute(go, currentPointerData, ExecuteEvents.pointerExitHandler);
            }
            currentPointerData.pointerEnter = newEnterTarget;
            for (var t = newEnterTarget != null ? newEnterTarget.transform : null; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                currentPointerData.hovered.Add(t.gameObject);
            }
        }
    }
}
