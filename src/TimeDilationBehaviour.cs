/*
 * Holds one clip's time scale, 1 by default, for the mixer to blend.
 */
using System;
using UnityEngine.Playables;

[Serializable]
public class TimeDilationBehaviour : PlayableBehaviour
{
    public float timeScale = 1.0f;
}
