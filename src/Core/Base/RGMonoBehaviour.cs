using UnityEngine;

namespace RG.Core.Base
{
    /// <summary>
    /// Base behaviour of the studio's scripts: the engine's Awake, Start, Update and OnDestroy run the
    /// Custom methods that subclasses override.
    /// </summary>
    public class RGMonoBehaviour : MonoBehaviour
    {
        #region MonoBehaviourCallbacks
        private void Awake()
        {
            CustomAwake();
        }

        private void Start()
        {
            CustomStart();
        }

        private void Update()
        {
            CustomUpdate();
        }

        private void OnDestroy()
        {
            CustomOnDestroy();
        }
        #endregion

        #region CustomCallbacks
        protected virtual void CustomAwake() { }
        protected virtual void CustomStart() { }
        protected virtual void CustomUpdate() { }
        protected virtual void CustomOnDestroy() { }
        #endregion

        #region Properties
        /// <summary>
        /// Setting it to true keeps the object across scene loads; false does not undo that.
        /// </summary>
        protected bool Persist
        {
            set
            {
                if (value)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }
        #endregion
    }
}
