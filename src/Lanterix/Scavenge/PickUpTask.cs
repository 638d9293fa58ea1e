/*
 * Two tutorial steps that enable the listed items on the ship and watch the player's pickups. One
 * succeeds on the first listed item picked up; the other succeeds only after every listed item has
 * been picked up.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
    public class PickUpTask : ScavengeTutorialTask
    {
        public List<ScavangeItemData> Items;

        private PlayerController player;

        public override void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            base.TaskStart(manager, hintAnnouncer);
            manager.ShipGenerator.EnableItems(Items);

            player = manager.ScavengePlayersManager.PlayerController;
            player.OnPickUp.Add(OnPickUp);
        }

        private void OnPickUp(ScavangeItemData data, ItemSpawnPoint spawnPoint)
        {
            foreach (ScavangeItemData item in Items)
            {
                // Items that are not listed are ignored, and the subscription stays active.
                if (data == item)
                {
                    InvokeSuccess();
                    player.OnPickUp.Remove(OnPickUp);
                    player = null;
                    break;
                }
            }
        }
    }

    public class PickUpTaskMultiple : ScavengeTutorialTask
    {
        public List<ScavangeItemData> Items;

        private PlayerController player;

        public override void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            base.TaskStart(manager, hintAnnouncer);
            manager.ShipGenerator.EnableItems(Items);

            player = manager.ScavengePlayersManager.PlayerController;
            player.OnPickUp.Add(OnPickUp);
        }

        private void OnPickUp(ScavangeItemData data, ItemSpawnPoint spawnPoint)
        {
            foreach (ScavangeItemData item in Items)
            {
                if (data == item)
                {
                    // Removes from the Items list itself, so the list shrinks as the player works
                    // through it. Breaking right away avoids changing the list while foreach is
                    // still walking it.
                    Items.Remove(data);
                    break;
                }
            }

            // With Items A and B: picking A leaves B, picking an unlisted C changes nothing, and
            // picking B empties the list and succeeds.
            if(Items.Count == 0)
            {
                InvokeSuccess();
                player.OnPickUp.Remove(OnPickUp);
                player = null;
            }
        }
    }
}
