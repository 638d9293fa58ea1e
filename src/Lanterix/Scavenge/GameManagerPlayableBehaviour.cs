/*
 * Timeline behaviour that, when its clip starts playing in Play mode, calls the ScavengeManager
 * method that matches its action. The clip supplies the action when the playable is created, and
 * the track mixer's ProcessFrame fills in Manager from the track binding.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    public class GameManagerPlayableBehaviour : PlayableBehaviour
    {
        public ScavengeManager Manager;
        public ScavangeAction _action;

        public void SetAction(ScavangeAction action)
        {
            _action = action;
        }

        public override void OnGraphStart(Playable playable)
        {

        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Outside Play mode, such as during editor preview, no action runs.
            if (Application.isPlaying)
            {
                switch (_action)
                {
                    case ScavangeAction.START:
                        Manager.StartGameplay();
                        break;
                    case ScavangeAction.PAUSE:
                        Manager.PauseGameplay();
                        break;
                    case ScavangeAction.UNPAUSE:
                        Manager.UnpauseGameplay();
                        break;
                    case ScavangeAction.SHOW_SUMMARY:
                        Manager.ShowSummary();
                        break;
                    default:
                        // Any action value other than the four handled ones throws.
                        throw new ArgumentOutOfRangeException();
                }
            }

            base.OnBehaviourPlay(playable, info);
        }
    };
}
