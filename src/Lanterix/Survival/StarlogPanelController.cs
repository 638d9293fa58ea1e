/*
 * Exposes a Starlog panel's inspector-set type, read-only, for code that selects panels by type.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class StarlogPanelController : MonoBehaviour
    {
        [SerializeField] EStarlogPanelType _panelType = default;
        public EStarlogPanelType PanelType { get { return _panelType; } }
    }
}
