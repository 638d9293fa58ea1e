/*
 * Timeline track that accepts only GameManagerPlayableClip clips, binds to a ScavengeManager, and
 * mixes with a behaviour that passes the bound manager to each clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RG.Lanterix.Scavenge
{
    [TrackColor(0.855f, 0.8623f, 0.870f)]
    [TrackClipType(typeof(GameManagerPlayableClip))]
    [TrackBindingType(typeof(ScavengeManager))]
    public class GameManagerPlayableTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return ScriptPlayable<GameManagerPlayableMixerBehaviour>.Create (graph, inputCount);
        }
    }
}
