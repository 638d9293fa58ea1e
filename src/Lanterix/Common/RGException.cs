/*
 * Common base type for the game's exceptions, built on UnityException without a message.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class RGException : UnityException
    {
        #region Constructor

        public RGException()
        {

        }

        #endregion
    }
}
