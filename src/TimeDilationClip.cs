/*
 * Timeline clip that creates a TimeDilationBehaviour playable from its template. Blending and
 * extrapolation are enabled, so clip weights can overlap and carry past clip ends.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TimeDilationClip : PlayableAsset, ITimelineClipAsset
{
    public TimeDilationBehaviour template = new TimeDilationBehaviour ();
    public ClipCaps clipCaps {
        get { return ClipCaps.Blending | ClipCaps.Extrapolation; } 
    }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TimeDilationBehaviour>.Create (graph, template);
        return playable;
    }
}
