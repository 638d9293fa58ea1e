/*
 * Tutorial step that succeeds once Duration seconds of updates have passed, while hints keep
 * running through the base update.
 */
namespace RG.Lanterix.Scavenge
{
    public class WaitTask : ScavengeTutorialTask
    {
        public float Duration;
        private float _durationCounter;

        public override void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            base.TaskStart(manager, hintAnnouncer);
            _hintAnnouncer = hintAnnouncer;
            _durationCounter = 0f;
        }

        public override void TaskUpdate()
        {
            base.TaskUpdate();

            // The comparison is strict, and the counter only grows in the else branch, so success
            // comes on the update after the counter passes Duration.
            if (_durationCounter > Duration)
            {
                InvokeSuccess();
            }
            else
                _durationCounter += UnityEngine.Time.deltaTime;
        }
    }
}
