/*
 * Abstract partial base recording whether a decision was chosen and the chosen option's number.
 */
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract partial class PlayerDecision
    {
        #region Properties
        public bool WasChosen { get; set; }
        public int ChoosenNumber { get; set; }
        #endregion

        protected PlayerDecision() {}
    }
}
