/*
 * Base classes for event editor variables. The untyped Variable carries the save event, the static
 * flag and object-typed get and set, so callers can handle any variable. Variable<T> adds the
 * typed Value and its inspector initial value.
 */
using RG.Core.Base;
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract class Variable : RGScriptableObject
    {
        [SerializeField]
        protected SaveEvent _saveEvent;
        [SerializeField]
        protected bool _isStatic;

        public abstract string TypeConnection { get; }

        public SaveEvent SaveEvent
        {
            get { return _saveEvent; }
            set { _saveEvent = value; }
        }


        public abstract void SetValue(object o);

        public abstract object GetValue();

        public abstract Type GetVariableType { get; }
    }

    public abstract class Variable<T> : Variable
    {
        [SerializeField]
        protected T _initialValue;

        public T Value;

        /// <summary>
        /// Resets Value to the initial value when the asset is destroyed; subclasses call this
        /// before unregistering.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Value = _initialValue;
        }

        /// <summary>
        /// The typed SetValue(T) boxes its argument and calls this virtual method, so overrides
        /// such as the Steam-mirroring ones also run for typed writes.
        /// </summary>
        public override void SetValue(object o)
        {
            Value = (T)o;
        }

        public virtual void SetValue(T value)
        {
            SetValue(((object)value));
        }

    }
}
