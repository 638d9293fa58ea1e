/*
 * Reuses WaitForSeconds objects grouped by their duration rounded to hundredths. New hands back a
 * stored instance when one exists, and Store puts an instance back for later reuse.
 */
using System.Collections.Generic;
using UnityEngine;
namespace RG.Lanterix.Scavenge
{
    public static class WaitForSecondsPool
    {
        static Dictionary<float, Stack<WaitForSeconds>> _pools = new Dictionary<float, Stack<WaitForSeconds>>();

        public static WaitForSeconds New(float duration)
        {
            // Rounding to two decimals makes close durations share a pool: 0.333 and 0.334 both
            // map to 0.33, and the wait that comes back lasts 0.33.
            float eps = Mathf.Round(duration * 100) / 100.0f;
            Stack<WaitForSeconds> pool = null;
            if (_pools.TryGetValue(eps, out pool) == false)
            {
                pool = new Stack<WaitForSeconds>();
                _pools.Add(eps, pool);

                var result1 = new WaitForSeconds(eps);
                return result1;
            }
            if (pool.Count > 0)
            {
                var result = pool.Pop();
                return result;
            }
            var result2 = new WaitForSeconds(eps);
            return result2;
        }
        /// <summary>
        /// Files the object under the rounded duration given here, which is not checked against the
        /// wait the object holds, so callers pass the same duration they gave New.
        /// </summary>
        public static void Store(UnityEngine.WaitForSeconds obj, float duration)
        {
            float eps = Mathf.Round(duration * 100) / 100.0f;
            Stack<WaitForSeconds> pool = null;
            if (_pools.TryGetValue(eps, out pool) == false)
            {
                pool = new Stack<WaitForSeconds>();
                _pools.Add(eps, pool);
            }
            pool.Push(obj);
        }
    }
}
