/*
 * Holds what every action condition shares: a sprite and three localized terms, all exposed
 * read-only. It also defines the hooks a subclass overrides: CanSelect decides whether the choice
 * may be picked, and OnSelect and OnDeselect apply and undo its effect.
 */
using I2.Loc;
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public class BaseActionCondition : RGScriptableObject
    {
        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private LocalizedString _iconTerm;

        [SerializeField]
        private LocalizedString _selectableTerm;
        
        [SerializeField]
        private LocalizedString _notSelectableTerm;

        public LocalizedString SelectableTerm
        {
            get { return _selectableTerm; }
        }

        public LocalizedString NotSelectableTerm
        {
            get { return _notSelectableTerm; }
        }
        
        public Sprite Sprite
        {
            get { return _sprite; }
        }

        public LocalizedString IconTerm
        {
            get { return _iconTerm; }
        }

        /// <summary>
        /// Unless a subclass overrides it, a condition never blocks selection.
        /// </summary>
        public virtual bool CanSelect()
        {
            return true;
        }

        public virtual void OnSelect()
        {
        }

        public virtual void OnDeselect()
        {
        }
    }
}
