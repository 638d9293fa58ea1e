/*
 * Keeps one surviving instance per type T across scene loads. Awake lets the first object claim
 * the static slot and destroys the GameObject of any later one. OnDestroy frees the slot only when
 * the stored instance goes away, and each T has its own static field.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Singleton class.
    /// </summary>
    public class Singleton<T> : MonoBehaviourExtended where T : MonoBehaviourExtended
    {

        #region Instance

        private static T _instance;

        #endregion

        #region Singleton Pattern

        public static T Instance {
            get
            {
                // A missing instance only logs a warning during play; null is still returned, so
                // callers must handle null.
                if (Singleton<T>._instance == null)
                {
	                if (Application.isPlaying)
	                {
		                Debug.LogWarning("There is no " + typeof(T) + " instantiated on scene. Instantiate object first.");
	                }
                }
                return Singleton<T>._instance;
            }
        }

        protected void Awake()
        {
            if (Singleton<T>._instance == null)
            {
                // The stored instance is this object.
                Singleton<T>._instance = this as T;
                // This object, the stored instance, survives scene loads.
                DontDestroyOnLoad(this.gameObject);
            }
            else if (Singleton<T>._instance != this)
            {
                // The whole GameObject is destroyed, not just this component, so the other
                // components on a duplicate go too.
                GameObject.Destroy(this.gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            if (Singleton<T>._instance == this)
            {
                Singleton<T>._instance = null;
            }
        }


        #endregion
    }
}
