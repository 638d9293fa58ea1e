/*
 * Extension methods on GameObject. GetRequiredComponent fetches a MonoBehaviour and logs an error
 * tied to the object when it is absent; the two interface finders pass straight to
 * RG.Utils.InterfaceHelper.
 */
namespace RG.Core.Extensions
{
    // use in controller scripts
    public static class GameObjectExtensions
    {
        public static T GetRequiredComponent<T>(this UnityEngine.GameObject obj) where T : UnityEngine.MonoBehaviour
        {
            var c = obj.GetComponent<T>();
            // A missing component is only logged, and the null is still returned, so the caller
            // must check it.
            if (c == null)
            {
                UnityEngine.Debug.LogError("Missing component: " + typeof(T), obj);
            }
            return c;
        }

        public static System.Collections.Generic.IList<T> FindInterfaceObjects<T>(this UnityEngine.GameObject obj, bool firstOnly = false) where T : class
        {
            // The GameObject receiver is not passed on, so the result does not depend on which
            // object this is called on.
            return RG.Utils.InterfaceHelper.FindObjects<T>(firstOnly);
        }

        public static T FindInterfaceObject<T>(this UnityEngine.GameObject obj) where T : class
        {
            return RG.Utils.InterfaceHelper.FindObject<T>();
        }
    }
}
