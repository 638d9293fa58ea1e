/*
 * Updates the resource counters shown on crafting panels. Each serialized slot pairs a resource
 * with an icon and a three-digit counter. Show sets every icon and writes the value from
 * PlayerResources.GetResourceValueForCraftingUI into that slot's counter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ResourcesDisplayController : MonoBehaviour
    {
        [SerializeField] private PlayerResources _playerResources;

        [SerializeField]
        private ResourcesAnalogSlot[] _resourcesAnalogSlot;

        /// <summary>
        /// Both crafting panel controllers call this at the start of their own Show.
        /// </summary>
        public void Show()
        {
            for (int i = 0; i < _resourcesAnalogSlot.Length; i++)
            {
                _resourcesAnalogSlot[i].SetImage();
                _resourcesAnalogSlot[i].RefreshAmount(_playerResources);
            }
        }

        [Serializable]
        public class ResourcesAnalogSlot
        {
            [SerializeField] private Resource _resource;
            [SerializeField] private AnalogCounterController _analogCounterController;
            [SerializeField] private Image _icon;

            public void SetImage()
            {
                _icon.sprite = _resource.Icon;
            }

            /// <summary>
            /// The counter shows 0–999. Any other value only triggers its warning.
            /// </summary>
            public void RefreshAmount(PlayerResources resources)
            {
                _analogCounterController.SetCounterValue(resources.GetResourceValueForCraftingUI(_resource));
            }
        }
    }
}
