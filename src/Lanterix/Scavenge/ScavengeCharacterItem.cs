/*
 * Scavengeable item that stands for a crew character. Adding and removing it put its character
 * into, and take it out of, a shared CharacterList. Resetting clears that list. It has no runtime
 * data, and ScavangeItemData treats it specially when it chooses a spawn point. Lock and upgrade
 * queries throw NotSupportedException.
 */
using System;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[CreateAssetMenu(fileName = "ScavangeCharacter", menuName = "Scavenge/ScavangeCharacter")]
	public class ScavengeCharacterItem : IItem
	{
		public Character character;
		public CharacterList characterList;

		public int amount = 1;

		[SerializeField]
		private ItemStaticData _staticData = null;

		public override IItemStaticData BaseStaticData
		{
			get { return _staticData; }
		}

		/// <summary>
		/// Returns null, so code must check the item type before it reads runtime data.
		/// ScavangeItemsDatabase does this through its casts.
		/// </summary>
		public override IItemRuntimeData BaseRuntimeData => null;

		public override void Add()
		{
			characterList.AddCharToList(character);
		}

		/// <summary>
		/// The list is shared. ResetState calls this once per non-captain character entry, and each
		/// call resets the same CharacterList.
		/// </summary>
		public override void CreateNewRuntimeData()
		{
			characterList.ResetCharFromList();
		}

		public override void Downgrade()
		{
		}

		public override bool IsLockable()
		{
			throw new NotSupportedException();
		}

		public override bool IsUpgradable()
		{
			throw new NotSupportedException();
		}

		public override void Lock()
		{
			throw new NotSupportedException();
		}

		public override void Remove()
		{
			characterList.RemoveCharFromList(character);
		}

		public override void Unlock()
		{
			throw new NotSupportedException();
		}

		public override void Upgrade()
		{
		}

		public override void Use()
		{
		}
	}
}
