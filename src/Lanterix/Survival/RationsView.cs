/*
 * Shows which remedies a character has been given as sprites on the ship, and opens RationingView
 * when the character is clicked. RefreshOnSceneDisplay hides every sprite. It then walks the
 * rations and turns on the sprite matching each item rationed to this character index. This
 * refresh runs on every rationing change and at end of day. A click opens the view only when no UI
 * element is under the pointer and the character has no status blocking rationing.
 */
using RG.Core.Base;
using RG.Lanterix.Common;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class RationsView : RGMonoBehaviour
    {
        [SerializeField]
        private CharacterList _characterList;

        [SerializeField]
        private RationingListenerList _rationingListenerList;

        [SerializeField]
        private RationingData _rationingData;

        [SerializeField]
        private int _characterIndex;

        [SerializeField]
        private RationingView _rationingView;

        [SerializeField]
        private RationVisual[] _rationVisuals;

        private void OnMouseUpAsButton()
        {
            // Unity calls this on a mouse release over the same collider that was pressed. The UI
            // check ignores clicks that land on a UI element in front.
            if (EventSystem.current.IsPointerOverGameObject() == false)
            {
                if (_characterList.CharactersInGame[_characterIndex].RuntimeData.HasStatusPreventingRationing() == false)
                {
                    _rationingView.Show();
                }
            }
        }

        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;

        protected override void CustomStart()
        {
            // Registered with priority 6 under the name "Visuals", the key OnDestroy uses to
            // remove it.
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDay, "Visuals", 6, this, false);
            _rationingListenerList.Register(RefreshOnSceneDisplay);
        }

        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDay,"Visuals");
            _rationingListenerList.Unregister(RefreshOnSceneDisplay);
        }

        public void OnEndOfDay()
        {
            RefreshOnSceneDisplay();
        }

        public void RefreshOnSceneDisplay()
        {
            // All sprites are reset first, so removed rations disappear.
            for (int i = 0; i < _rationVisuals.Length; i++)
            {
                _rationVisuals[i].OnShipSprite.SetActive(false);
            }

            for (int i = 0; i < _rationingData.Rations.Count; i++)
            {
                if (_rationingData.Rations[i].CharacterIndex == _characterIndex)
                {
                    // Checked first because GetOnShipSpriteForRemedy throws when no visual
                    // matches. Rationed items without a visual are simply not shown.
                    if (HasVisualForRemedy(_rationingData.Rations[i].RationedItem.BaseStaticData.ItemId))
                    {
                        GetOnShipSpriteForRemedy(
                            _rationingData.Rations[i].RationedItem.BaseStaticData.ItemId).SetActive(true);
                    }
                }
            }
        }

        private bool HasVisualForRemedy(string remedyItemID)
        {
            for (int i = 0; i < _rationVisuals.Length; i++)
            {
                if (_rationVisuals[i].Remedy.BaseStaticData.ItemId == remedyItemID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first visual whose item id matches.
        /// </summary>
        private GameObject GetOnShipSpriteForRemedy(string remedyItemID)
        {
            for (int i = 0; i < _rationVisuals.Length; i++)
            {
                if (_rationVisuals[i].Remedy.BaseStaticData.ItemId == remedyItemID)
                {
                    return _rationVisuals[i].OnShipSprite;
                }
            }
            throw new NullReferenceException(string.Format("No visual for {0} defined in RationingView {1}!", remedyItemID, gameObject.name));
        }
    }
    
    /// <summary>
    /// Inspector pair of a remedy item and the ship object shown while that remedy is rationed to
    /// the character.
    /// </summary>
    [Serializable]
    public class RationVisual
    {
        public IItem Remedy;

        public GameObject OnShipSprite;
    }
}
