/*
 * Registers itself as the static instance and collects every IBaseManager on its object and its
 * children, itself included, so other code can fetch a manager by type.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class LevelManager : MonoBehaviour, IBaseManager
    {
        #region Instance

        public static LevelManager Instance;

        #endregion Instance

        #region Managers

        private IBaseManager[] _managers;

        #endregion Managers

        #region Instancje

        private void Awake()
        {
            Instance = this;
            _managers = GetComponentsInChildren<IBaseManager>();
        }

        #endregion Instancje

        /// <summary>
        /// Returns the first collected manager of type T in hierarchy order and throws
        /// ManagerNotFoundException when none matches; it depends on Awake having filled the array.
        /// </summary>
        public T GetManager<T>() where T : IBaseManager
        {
            for (int i = 0; i < _managers.Length; i++)
            {
                if (_managers[i] is T)
                {
                    return (T)_managers[i];
                }
            }

            throw new ManagerNotFoundException(typeof(T), this);
        }
    }
}
