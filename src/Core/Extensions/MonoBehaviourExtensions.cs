/*
 * Extension methods on MonoBehaviour: a required-component lookup that logs the missing type by
 * name, and an Invoke overload that runs a delegate once, after a delay, through a coroutine on
 * the given behaviour.
 */
namespace RG.Core.Extensions
{

    // use in any RGMonoBehaviour script
    public static class MonoBehaviourExtensions
    {
        public static T GetRequiredComponent<T>(this UnityEngine.MonoBehaviour obj) where T : UnityEngine.MonoBehaviour
        {
            var c = obj.GetComponent<T>();
            if (c == null)
            {
                UnityEngine.Debug.LogErrorFormat(obj.gameObject, "Missing component: {0}", typeof(T).Name);
            }
            return c;
        }

        public static UnityEngine.Coroutine Invoke(this UnityEngine.MonoBehaviour monoBehaviour, System.Action action, float time)
        {
            // The returned Coroutine can be passed to StopCoroutine to cancel the call.
            // Deactivating the behaviour's GameObject or destroying it also stops the call before
            // the action runs.
            return monoBehaviour.StartCoroutine(InvokeImpl(action, time));
        }

        private static System.Collections.IEnumerator InvokeImpl(System.Action action, float time)
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the action waits
            // until time resumes.
            yield return new UnityEngine.WaitForSeconds(time);
            action();
        }
    }
}
