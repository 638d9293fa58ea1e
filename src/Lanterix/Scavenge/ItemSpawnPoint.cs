/*
 * Marks a place in a room where a collectible item can appear. One frame after Start, the point
 * registers with its parent Room and hides its own sprite. AssignItem instantiates the item's
 * prefab for this point's type, moves it here, and makes the point a child of the item. While the
 * item can be collected, trigger callbacks and CheckIfInPlayerRange add the point to the player
 * controller's in-range list. Collect and Restore move the item into and out of the survival
 * inventory.
 */
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class ItemSpawnPoint : MonoBehaviour
	{
		public ESpawnPointType SpawnType;
		public SphereCollider Collider;
        
		private ScavengeItem _currentItem;
		public ScavengeItem Item
		{
			get { return _currentItem; }
		}

		public bool IsItemAvailable
		{
			get
			{
				return _currentItem != null && _currentItem.CanBeCollected;
			}
		}

		RoomType roomType = RoomType.Bathroom;
		/// <summary>
		/// _currentItem is cleared on Collect, while this field keeps the last assigned item so
		/// Restore can bring it back.
		/// </summary>
		private ScavengeItem _exItem;

		protected virtual IEnumerator Start()
		{
			yield return null;

			Room room = GetComponentInParent<Room>();
			room.RegisterSpawnPoint(this);

			SpriteRenderer temp = GetComponent<SpriteRenderer>();
			if(temp != null)
				temp.enabled = false;
		}

		public void SetRoomType(RoomType roomType)
		{
			this.roomType = roomType;
		}

		public RoomType GetRoomType()
		{
			return roomType;
		}

		public void AssignItem(ScavangeItemData scavangeItem)
		{
			var itemPrefab = scavangeItem.GetItemRepresentation(this.SpawnType);

			GameObject go = Instantiate(itemPrefab);
            
			// Wall items go to the scene root; other items become siblings of this point under its
			// parent.
			if (SpawnType == ESpawnPointType.Wall)
				go.transform.SetParent(null);
			else
				go.transform.SetParent(transform.parent);

			go.transform.position = transform.position;
			// The point becomes a child of the item, so from here on it moves with the item.
			transform.SetParent(go.transform);
			_currentItem = go.GetComponent<ScavengeItem>();

			_exItem = _currentItem;

			_currentItem.ScavengeItemData = scavangeItem;

			// A character item records this point's room type, which stays Bathroom unless
			// SetRoomType was called first.
			if(scavangeItem.survivalItemRef is ScavengeCharacterItem)
                ShipGenerator.I.roomsWithCharacters.Add(roomType);
		}

		/// <summary>
		/// Works like the other overload, but sets position and parent at instantiation and then
		/// applies rotation as Euler degrees.
		/// </summary>
		public void AssignItem(ScavangeItemData scavangeItem, Vector3 rotation)
		{
			var itemPrefab = scavangeItem.GetItemRepresentation(this.SpawnType);

			GameObject go;
			if(this.SpawnType == ESpawnPointType.Wall)
			{
				go = Instantiate(itemPrefab, this.transform.position, Quaternion.identity, null);
			}
			else
				go = Instantiate(itemPrefab, this.transform.position, Quaternion.identity, this.transform.parent);

			go.transform.Rotate(rotation);
			this.transform.SetParent(go.transform);
			this._currentItem = go.GetComponent<ScavengeItem>();

			_exItem = _currentItem;

			this._currentItem.ScavengeItemData = scavangeItem;

			if(scavangeItem.survivalItemRef is ScavengeCharacterItem)
                ShipGenerator.I.roomsWithCharacters.Add(roomType);
		}

		private void OnTriggerEnter(Collider player)
		{
			if(!IsItemAvailable)
				return;

			ScavengePlayersManager.Instance.PlayerController.AddSpawnPointInRange(this);
		}

		private void OnTriggerExit(Collider other)
		{
			if (!IsItemAvailable)
				return;

			ScavengePlayersManager.Instance.PlayerController.RemoveSpawnPointFromRange(this);
		}

		public void HighLight(int freeHands)
		{
			if (_currentItem != null)
				_currentItem.Highlight(freeHands);
		}

		public void DeHighLight()
		{
			if (_currentItem != null)
				_currentItem.DeHighLight();
		}

		internal void Restore(ScavangeItemData item)
		{
			// Refuses to restore any item other than the last one assigned and logs both names.
			// The inventory removal happens only when the restore succeeds.
			if(_exItem.ScavengeItemData != item)
			{
				Debug.LogErrorFormat("Restoring item into wrong spawn point {0} : {1} : {2}", _exItem.ScavengeItemData.itemName, item.itemName, gameObject.name);
				return;
			}

			_currentItem = _exItem;
			_currentItem.Restore();

			Item.ScavengeItemData.survivalItemRef.Remove();
		}

		/// <summary>
		/// Item is read before _currentItem is cleared. Afterwards IsItemAvailable is false, so
		/// later trigger exits are ignored.
		/// </summary>
		public void Collect(float pickUpDelay)
		{
			Item.ScavengeItemData.survivalItemRef.Add();
			ScavengePlayersManager.Instance.PlayerController.RemoveSpawnPointFromRange(this);
			Item.Collect(pickUpDelay);
			_currentItem = null;
		}

		/// <summary>
		/// 1024 is bit 10, so the overlap check sees only layer 10.
		/// </summary>
		static readonly int CharacterMask = 1024;

		public void OnDrawGizmos()
		{
		}

		internal void CheckIfInPlayerRange()
		{
			if (!IsItemAvailable)
				return;

			if(Collider == null)
			{
				Collider = GetComponent<SphereCollider>();
				if (Collider == null)
				{
					Debug.LogErrorFormat("ItemSpawnPoint SphereCollider is not assigned {0}", transform.name);
					return;
				}
			}

			// A one-element buffer is enough, because only whether any overlap exists is used.
			int overlaps = Physics.OverlapSphereNonAlloc(Collider.center + transform.position, Collider.radius, _overlaps, CharacterMask);
			if(overlaps > 0)
				ScavengePlayersManager.Instance.PlayerController.AddSpawnPointInRange(this);
		}

		Collider[] _overlaps = new Collider[1];
	}
}
