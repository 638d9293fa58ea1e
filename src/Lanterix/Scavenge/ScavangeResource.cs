/*
 * Scavengeable item that grants resources instead of holding state of its own. Adding it credits a
 * randomly chosen resource with a random amount in the shared PlayerResources. Resetting zeroes
 * every listed resource there. It has no runtime data. Lock and upgrade queries throw, and the
 * other item operations do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Survival;
using System;

namespace RG.Lanterix.Scavenge
{
	[CreateAssetMenu(fileName = "ScavangeResource", menuName = "Scavenge/ScavangeResource")]
	public class ScavangeResource : IItem
    {
		public List<Resource> resources;
		public IntRange amount;

		public PlayerResources resourcesFile;

		[SerializeField] 
		private ItemStaticData _staticData = null;

		public override IItemStaticData BaseStaticData
		{
			get { return _staticData; }
		}

		/// <summary>
		/// No runtime data exists, which is why ScavangeItemsDatabase skips ScavangeResource
		/// entries before reading BaseRuntimeData.IsAvailable.
		/// </summary>
		public override IItemRuntimeData BaseRuntimeData => null;

		/// <summary>
		/// One resource is picked per call, so repeated pickups can credit different resources.
		/// </summary>
		public override void Add()
		{
			resourcesFile.AddResource(resources.RandomElement(), amount.RandomValue);
		}

		/// <summary>
		/// Runs from ScavangeItemsDatabase.ResetState. It sets each listed resource to 0 in the
		/// PlayerResources asset, and every item that points at it shares that state.
		/// </summary>
		public override void CreateNewRuntimeData()
		{
			foreach (var resource in resources)
			{
				resourcesFile.SetResource(resource, 0);
			}
		}

		public override void Downgrade()
		{
		}

		/// <summary>
		/// The lock and upgrade members throw NotSupportedException, so generic item code must not
		/// call them on this type.
		/// </summary>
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
