/*
 * Timeline clip asset that builds a GameManagerPlayableBehaviour from its template and gives it
 * the clip's Action. ClipCaps.None turns off blending and the other clip features.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    public class GameManagerPlayableClip : PlayableAsset, ITimelineClipAsset
    {
        public ScavangeAction Action;
        public GameManagerPlayableBehaviour template = new GameManagerPlayableBehaviour ();

        public ClipCaps clipCaps {
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<GameManagerPlayableBehaviour>.Create (graph, template);
            GameManagerPlayableBehaviour behaviour = playable.GetBehaviour ();
            // This overwrites any action stored in the template.
            behaviour.SetAction (Action);
            return playable;
        }
    }
}
