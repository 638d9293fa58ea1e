/*
 * Tutorial step: on start it disables the ship's items and listens for the player's airlock drop,
 * and the first drop reports success.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
    public class AirlockDropTask : ScavengeTutorialTask
    {
        private PlayerController player;

        public override void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            base.TaskStart(manager, hintAnnouncer);

            manager.ShipGenerator.DisableItems();

            player = manager.ScavengePlayersManager.PlayerController;
            player.OnAirlockDrop.Add(OnAirlockDrop);
        }

        private void OnAirlockDrop()
        {
            InvokeSuccess();
            // Dropping the subscription and the reference afterwards keeps later drops from
            // reporting again.
            player.OnAirlockDrop.Remove(OnAirlockDrop);
            player = null;
        }
    }
}
