using RG.Lanterix.EventEditor;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Makes the toggle interactable depending on the value of a global bool variable.
    /// </summary>
    /// <seealso cref="UnityEngine.MonoBehaviour" />
    public class IsCaptainAvailable : MonoBehaviour
    {
        /// <summary>
        /// Read once at Start; later changes to the variable do not update the toggle.
        /// </summary>
        [SerializeField]
        private GlobalBoolVariable _variable;

        [SerializeField]
        private Toggle _toggle;

        private void Start()
        {
            _toggle.interactable = _variable.Value;
        }
    }
}
