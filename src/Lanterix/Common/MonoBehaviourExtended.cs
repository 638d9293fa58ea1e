using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Extends monobehaviour with additional methods.
    /// </summary>
    public class MonoBehaviourExtended : MonoBehaviour
    {
        #region Manager

        /// <summary>
        /// Gets the single <see cref="IBaseManager"/> depending on the type parameter.
        /// </summary>
        /// <exception cref="ManagerNotFoundException">A ManagerNotFoundException is thrown if there was no manger found under current level manager.</exception>
        public T GetManager<T>() where T : IBaseManager
        {
            // Fails with the same exception whether the scene has no LevelManager or the type is
            // missing.
            if (LevelManager.Instance != null)
            {
                T manager = LevelManager.Instance.GetManager<T>();
                return manager;
            }
            else
            {
                throw new ManagerNotFoundException(typeof(T), this);
            }
        }

        #endregion
    }
}
