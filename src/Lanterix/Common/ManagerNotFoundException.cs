using UnityEngine;
using System;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// ManagerNotFoundException is the exception used when the <c>MonoBehaviourExtended</c> doesn't find type of manager on scene.
    /// </summary>
    public class ManagerNotFoundException : RGException
    {
        #region Constructor

        /// <summary>
        /// Records which manager type was requested and which object asked for it, so the failure
        /// can be traced back.
        /// </summary>
        public ManagerNotFoundException(Type managerType, UnityEngine.Object parentObject)
        {
            ManagerType = managerType;
            ParentObject = parentObject;
        }

        #endregion

        #region Properties

        public Type ManagerType { get; set; }

        public UnityEngine.Object ParentObject { get; set; }

        #endregion
    }
}
