using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// Spawn point with a preset item and room type, applied by calling AssignItem.
    /// </summary>
    public class PriorityItemSpawnPoint : ItemSpawnPoint
    {
        public ScavangeItemData SpawnItem;
        public RoomType SpawnRoomType;

        /// <summary>
        /// Override skips registering with the Room.
        /// </summary>
        protected override IEnumerator Start()
        {
            yield return null;

            SpriteRenderer temp = GetComponent<SpriteRenderer>();
            if (temp != null)
                temp.enabled = false;
        }

        public void AssignItem()
        {
            // Room type is set before spawning, so a character item adds the preset room type to
            // the generator's list.
            SetRoomType(SpawnRoomType);
            AssignItem(SpawnItem);
        }
    }
}
