// Stand-in for UnityEngine's physics modules (3D and 2D): colliders, rigidbodies, collisions and scene queries.
// Nothing is simulated: bodies keep their values, and contacts/triggers reach scripts only when someone sends them.
// Queries test the enabled colliders of active objects by their axis-aligned bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        /// <summary>World bounds; a plain collider is a point at its transform.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    /// <summary>
    /// With no shape of its own, a CharacterController here falls back to the point bounds of
    /// Collider, so queries see it only at its transform; Unity's CharacterController is a capsule
    /// with height and radius.
    /// </summary>
    public class CharacterController : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Rigidbody2D : Component { }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0
                    && !(c.isTrigger && q == QueryTriggerInteraction.Ignore))
                    yield return c;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (n == results.Length) break;
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) results[n++] = c;
            }
            return n;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return 0;
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (n == results.Length) break;
                // A ray that starts inside a collider's bounds counts as a hit here, because the
                // slab test starts at t = 0; Unity's raycasts do not report colliders the ray
                // starts inside.
                if (RayBox(origin, dir, c.bounds, maxDistance)) results[n++] = new RaycastHit { collider = c };
            }
            return n;
        }

        // Slab test: does the ray meet the box within maxDistance?
        static bool RayBox(Vector3 o, Vector3 dir, Bounds b, float maxDistance)
        {
            float tMin = 0f, tMax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-8f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - o[i]) / dir[i], t2 = (b.max[i] - o[i]) / dir[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            return true;
        }
    }

    public class Collider2D : Component
    {
        public bool enabled = true;

        /// <summary>
        /// A plain Collider2D never contains a point in this stub, unlike Unity, which tests the
        /// point against the collider's shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point)) return c;
            return null;
        }
    }
}
