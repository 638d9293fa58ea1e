using UnityEngine;
using RG.Core.Flow.Abstractions;
using RG.Core.Flow.Specialisations;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The states of a BasicFSM, in priority order, and the values they share.
    /// </summary>
    public class BasicFSMData : DataObject
    {
        #region Fields
        [SerializeField]
        private BasicState[] _states = new BasicState[0];
        private VariableDictionary _values = new VariableDictionary();
        #endregion

        /// <summary>
        /// Clears the shared values; the states keep their own data.
        /// </summary>
        public override void ResetData()
        {
            _values = new VariableDictionary();
        }

        #region Properties
        public IState[] States
        {
            get { return _states; }
        }

        public VariableDictionary Values
        {
            get { return _values; }
        }
        #endregion
    }
}
