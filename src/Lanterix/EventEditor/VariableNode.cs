/*
 * Abstract event node whose subclasses must supply a read-only Name.
 */
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract class VariableNode : EventNode
    {
        #region Abstract properties
        public abstract string Name { get; }
        #endregion

        protected VariableNode() {  }
    }
}
