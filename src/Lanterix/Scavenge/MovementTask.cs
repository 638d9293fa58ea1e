/*
 * Tutorial step that succeeds once the player has moved at all, checked only after a start delay.
 */
namespace RG.Lanterix.Scavenge
{
    public class MovementTask : ScavengeTutorialTask
    {
        private PlayerController player;
        private float _counter;

        /// <summary>
        /// Small delay because holding keys for like a second after loading while tutorial is processing likely
        /// </summary>
        public float DelayChecking = 4.5f;

        public override void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            base.TaskStart(manager, hintAnnouncer);

            player = manager.ScavengePlayersManager.PlayerController;

            _counter = DelayChecking;
        }

        public override void TaskUpdate()
        {
            base.TaskUpdate();

            // With DelayChecking 4.5, about 4.5 seconds of frames pass before movement is checked.
            // Hints still advance during that time through base.TaskUpdate.
            if(_counter > 0)
            {
                _counter -= UnityEngine.Time.deltaTime;
                return;
            }

            if (player == null)
                return;

            if(player.HasEverMoved == true)
            {
                InvokeSuccess();
                // Clearing the player stops further checks, so success is reported once.
                player = null;
            }
        }
    }
}
