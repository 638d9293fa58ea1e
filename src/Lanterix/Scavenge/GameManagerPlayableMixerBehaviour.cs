using UnityEngine;
using UnityEngine.Playables;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// Passes the track's bound ScavengeManager to every clip each frame, since clips cannot reach
    /// the binding themselves.
    /// </summary>
    public class GameManagerPlayableMixerBehaviour : PlayableBehaviour
    {
        // NOTE: This function is called at runtime and edit time. Keep that in mind when setting the values of properties.
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            ScavengeManager gameObject = playerData as ScavengeManager;

            // Nothing is done while the track has no binding.
            if (!gameObject)
                return;

            int inputCount = playable.GetInputCount ();

            for (int i = 0; i < inputCount; i++)
            {
                // The cast relies on this track holding only GameManagerPlayableClip inputs.
                ScriptPlayable<GameManagerPlayableBehaviour> inputPlayable = (ScriptPlayable<GameManagerPlayableBehaviour>)playable.GetInput(i);
                GameManagerPlayableBehaviour input = inputPlayable.GetBehaviour ();
                input.Manager = gameObject;
            }
        }
    }
}
