using System.Collections.Generic;
using UnityEngine;

namespace RG.Utils
{
    /// <summary>
    /// Finds the active behaviours of the loaded scenes that implement an interface.
    /// </summary>
    public static class InterfaceHelper
    {
        /// <summary>
        /// With firstOnly the list holds at most the first match.
        /// </summary>
        public static IList<T> FindObjects<T>(bool firstOnly) where T : class
        {
            var found = new List<T>();

            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                T match = behaviour as T;
                if (match != null)
                {
                    found.Add(match);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// The first match, or null.
        /// </summary>
        public static T FindObject<T>() where T : class
        {
            IList<T> found = FindObjects<T>(true);
            return found.Count > 0 ? found[0] : null;
        }
    }
}
