/*
 * When OnShow is called, sets the value icon to this need's current value, which it reads through
 * RationingView for that view's character.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [RequireComponent(typeof(ValueIconController))]
    public class NeedController : MonoBehaviour
    {
        [SerializeField]
        private CharacterNeed _characterNeed;

        [SerializeField]
        private RationingView _rationingView;

        [SerializeField]
        private ValueIconController _valueIconController;

        public void OnShow()
        {
            _valueIconController.SetValue(_rationingView.GetNeedValueForCharacter(_characterNeed));
        }
    }
}
