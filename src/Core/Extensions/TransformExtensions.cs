/*
 * Extension methods that change one axis of a Transform's world position and keep the other two.
 */
namespace RG.Core.Extensions
{

    // use in any RGMonoBehaviour script
    public static class TransformExtensions
    {
        public static void SetX(this UnityEngine.Transform transform, float x)
        {
            // Works on world position, not localPosition; for example, SetX(5) on an object at (1,
            // 2, 3) moves it to (5, 2, 3) whatever its parent's transform.
            var pos = new UnityEngine.Vector3(x, transform.position.y, transform.position.z);
            transform.position = pos;
        }

        public static void SetY(this UnityEngine.Transform transform, float y)
        {
            var pos = new UnityEngine.Vector3(transform.position.x, y, transform.position.z);
            transform.position = pos;
        }

        public static void SetZ(this UnityEngine.Transform transform, float z)
        {
            var pos = new UnityEngine.Vector3(transform.position.x, transform.position.y, z);
            transform.position = pos;
        }
    }
}
