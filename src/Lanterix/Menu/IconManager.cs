/*
 * A menu entry that forwards select, deselect and click to inspector events, once per change of
 * state, and that can be switched off for good. Switching it off greys the label, hides the
 * optional objects and makes every listed Selectable non-interactable. After that, all three calls
 * do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RG.Lanterix.Menu {
    public class IconManager : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI TextLabel;
        [SerializeField]
        protected bool isInteractable = true;
        [SerializeField]
        private Color32 NotInteractableTextColor;
        [SerializeField]
        private GameObject[] OptionalGOToDisable;
        [SerializeField]
        private Selectable[] Selectables;

        [SerializeField]
        protected UnityEvent OnSelect;
        [SerializeField]
        protected UnityEvent OnDeselect;
        [SerializeField]
        protected UnityEvent OnClick;
        

        /// <summary>
        /// Guards Select and Deselect, so repeated calls fire each event only when the state
        /// actually changes.
        /// </summary>
        private bool _isSelected;

        private void Start() {
            if (!isInteractable)
                SetNotInteractable();
        }

        public void SetNotInteractable() {
            isInteractable = false;
            if (!isInteractable) {
                if (TextLabel != null) {
                    TextLabel.color = NotInteractableTextColor;
                }
                if (OptionalGOToDisable != null) {
                    foreach (GameObject go in OptionalGOToDisable) {
                        go.SetActive(false);
                    }
                }
                // Unlike OptionalGOToDisable, this array has no null check, so it must be
                // assigned.
                foreach(Selectable selectable in Selectables) {
                    selectable.interactable = false;
                }
            }
        }

        /// <summary>
        /// Triggers the events in the inspector but only once
        /// </summary>
        public void Select() {
            // A disabled entry ignores selection, and a selected flag set before disabling stays
            // set.
            if (!isInteractable)
                return;

            if (_isSelected)
                return;

            _isSelected = true;
            OnSelect.Invoke();
        }

        /// <summary>
        /// Triggers the events in the inspector but only once
        /// </summary>
        public void Deselect() {
            if (!isInteractable)
                return;

            if (!_isSelected)
                return;

            _isSelected = false;
            OnDeselect.Invoke();
        }

        public virtual void Click() {
            if(!isInteractable)
                return;
            OnClick.Invoke();
        }
	}
}
