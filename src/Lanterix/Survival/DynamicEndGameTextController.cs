/*
 * Copies a DynamicEndGameText's runtime value into a TextMeshPro label, in Awake or whenever
 * RefreshText is called, and HideText clears it.
 */
using RG.Core;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.Survival
{
    public class DynamicEndGameTextController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _textMesh;

        public DynamicEndGameText DynamicEndGameText;

        public void Awake()
        {
            RefreshText();
        }

        public void RefreshText()
        {
            // All three checks must pass. Otherwise a warning is logged and the label is emptied,
            // so earlier text does not remain visible.
            if (DynamicEndGameText != null && DynamicEndGameText.RuntimeData.RuntimeValue != null && !
                DynamicEndGameText.RuntimeData.RuntimeValue.IsNullOrEmpty())
            {
                _textMesh.text = DynamicEndGameText.RuntimeData.RuntimeValue.ToString();
            }
            else
            {
                Debug.LogWarningFormat("Runtime term is null/empty in dynamic text {0}",this.gameObject.name);
                _textMesh.text = string.Empty;
            }
        }

        public void HideText()
        {
            _textMesh.text = string.Empty;
        }
    }
}
