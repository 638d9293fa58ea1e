/*
 * Spins this object, or its parent, around its Y axis at speed degrees per second. The speed is
 * scaled by a direction factor that climbs back to 1 whenever it is set below 1.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{

public class SpinFree : MonoBehaviour {

    [Tooltip("Spin: Yes or No")]
    public bool spin;

    [Tooltip("Spin the parent object instead of the object this script is attached to")]
    public bool spinParent;

    public float speed = 10;

    [HideInInspector]
    public bool clockwise = true;

    [HideInInspector]
    public float direction = 1;

    [HideInInspector]
    public float directionChangeSpeed = 2;

    private void Update()
    {
        // Gradually change speed
        if (direction < 1)
        {
            // With the default directionChangeSpeed of 2, the factor rises by 1 per second, so a
            // direction of -1 reverses the spin smoothly over 2 seconds. The last step can
            // overshoot 1 slightly.
            direction += Time.deltaTime / (directionChangeSpeed / 2);
        }

        // Rotate the object around its local Y axis
        if (spin)
        {
            if (clockwise)
            {
                if (spinParent)
                {
                    transform.parent.transform.Rotate(Vector3.up, (speed * direction) * Time.deltaTime);
                }

                else
                {
                    transform.Rotate(Vector3.up, (speed * direction) * Time.deltaTime);
                }
                
            }

            else
            {
                if (spinParent)
                {
                    // Counter-clockwise uses the negative up axis with the same angle.
                    transform.parent.transform.Rotate(-Vector3.up, (speed * direction) * Time.deltaTime);
                } 
                else
                {
                    transform.Rotate(-Vector3.up, (speed * direction) * Time.deltaTime);
                }
            }
        }
    }
}
}
