/*
 * Base for toggle behaviours: OnValueChange forwards to the subclass's OnToggleValueChangedAction
 * unless the value is being set from code through SetToggleWithoutInvokingValueChange.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
    public abstract class ToggleController : MonoBehaviour
    {
        [SerializeField]
        protected Toggle _toggle;

        public Toggle Toggle
        {
            get
            {
                return _toggle;
            }
        }

        protected bool _settingToggleWithoutValueChange = false;

        public void OnValueChange(bool value)
        {
            if(_settingToggleWithoutValueChange)
            {
                return;
            }

            OnToggleValueChangedAction(value);
        }

        public abstract void OnToggleValueChangedAction(bool toggleValue);

        public void SetToggleWithoutInvokingValueChange(bool value)
        {
            if(_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
            }

            // The flag is raised around the isOn assignment because setting isOn fires the
            // toggle's value-changed event immediately; if that event calls OnValueChange, the
            // flag makes it return early.
            _settingToggleWithoutValueChange = true;
            _toggle.isOn = value;
            _settingToggleWithoutValueChange = false;
        }
    }
}
