/*
 * Makes an action selectable only if the player can lock a set amount of a resource; the resource
 * is locked on select and released on deselect. With _useResource off, every check passes and
 * nothing is locked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
	[CreateAssetMenu(fileName = "New Resource Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Resource Action Condition")]
	public class ResourceActionCondition : BaseActionCondition
	{
		[SerializeField]
		private GameResource _resource;
		[SerializeField]
		private bool _useResource;
		[SerializeField]
		private PlayerResources _playerResources;

		public GameResource Resource { get { return _resource; } }



		/// <summary>
		/// If the current choice card already holds the same resource kind, only the remainder is
		/// checked: needing 5 while the card holds 3 checks CanLock for 2. A different kind, no
		/// card, or a card without a resource checks the full amount.
		/// </summary>
		public override bool CanSelect ()
		{
			if(!_useResource)
			{
				return true;
			}
			ChoiceCardController choice = EventManager.GetPlayerChoice();
			if (choice != null)
			{
				GameResource playerResource = choice.GameResource;
				if(playerResource!=null)
				{
					if(playerResource.Resource!= _resource.Resource)
					{
						return _playerResources.CanLock(_resource);
					}
					else
					{
						return _playerResources.CanLock(_resource.Resource, _resource.Amount - playerResource.Amount);
					}
				}
			}

			return _playerResources.CanLock(_resource);
		}
			

		/// <summary>
		/// Select and deselect lock and release the full amount, so each select needs one matching
		/// deselect.
		/// </summary>
		public override void OnSelect ()
		{			
			if (!_useResource)
			{
				return;
			}
			_playerResources.Lock(_resource);
		}

		public override void OnDeselect ()
		{
			if (!_useResource)
			{
				return;
			}
			_playerResources.Unlock(_resource);
		}
	}
}
