/*
 * Three serialized tooltip data components for the expedition screen, covering the confirm button,
 * an item slot and a character slot. Each holds scene references and localized terms and exposes
 * them through read-only properties. None of them decides which term is shown. Each IsValid checks
 * only the references or terms that class treats as required.
 */
using System;
using System.Collections.Generic;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Common
{
	/// <summary>
	/// Offers one term per confirm-button state: no destination, no character, ready to send,
	/// locked, and active, plus an optional additional term.
	/// </summary>
	public class ExpeditionButtonUITooltipContent : TooltipContent
	{
		#region PRIVATE_MEMBERS

		[SerializeField] private RepairedExpeditionPanelController _repairedExpeditionPanel = null;

		[Tooltip("Term containing phrase - Choose destination to proceed.")]
			[SerializeField] private I2.Loc.LocalizedString _destinationInactiveConfirmButtonTerm = null;

		[Tooltip("Term containing phrase - Choose character to proceed.")]
			[SerializeField] private I2.Loc.LocalizedString _characterInactiveConfirmButtonTerm = null;

		[Tooltip("Term containing phrase - Send expedition.")]
			[SerializeField] private I2.Loc.LocalizedString _sendExpeditionConfirmButtonTerm = null;

		[Tooltip("Term containing phrase - Inactive")]
			[SerializeField] private I2.Loc.LocalizedString _lockedInactiveConfirmButtonTerm = null;

		[Tooltip("Term containing phrase - Active")]
			[SerializeField] private I2.Loc.LocalizedString _activeConfirmButtonTerm = null;

		[Tooltip("Additional term (optional).")]
			[SerializeField] private TooltipTerm _additionalTooltipContent = null;

		#endregion // PRIVATE_MEMBERS

		#region PUBLIC_PROPERTIES

		public RepairedExpeditionPanelController ExpeditionPanel
		{
			get { return _repairedExpeditionPanel; }
		}

		public I2.Loc.LocalizedString ChooseDestiantion
		{
			get { return _destinationInactiveConfirmButtonTerm; }
		}

		public I2.Loc.LocalizedString ChooseCharacter
		{
			get { return _characterInactiveConfirmButtonTerm; }
		}

		public I2.Loc.LocalizedString SendExpedition
		{
			get { return _sendExpeditionConfirmButtonTerm; }
		}

		public I2.Loc.LocalizedString Locked
		{
			get { return _lockedInactiveConfirmButtonTerm; }
		}

		public I2.Loc.LocalizedString ActiveConfirmButton
		{
			get { return _activeConfirmButtonTerm; }
		}

		public TooltipTerm ExpeditionButtonUITooltipTerm
		{
			get { return _additionalTooltipContent; }
		}

		#endregion

		/// <summary>
		/// Requires the destination, character, active and locked terms; the send-expedition term
		/// and the additional term are not checked, so they may be unset on a valid instance.
		/// </summary>
		public override bool IsValid()
		{
			return _destinationInactiveConfirmButtonTerm != null && !_destinationInactiveConfirmButtonTerm.IsNullOrEmpty()
				&& _characterInactiveConfirmButtonTerm != null && !_characterInactiveConfirmButtonTerm.IsNullOrEmpty() 
				&& _activeConfirmButtonTerm != null && !_activeConfirmButtonTerm.IsNullOrEmpty() 
				&& _lockedInactiveConfirmButtonTerm != null && !_lockedInactiveConfirmButtonTerm.IsNullOrEmpty();
		}
	}

	/// <summary>
	/// Item slot content holding the slot, an item list and the term shown when no item is chosen.
	/// </summary>
	public class ExpeditionItemUITooltipContent : TooltipContent
	{
		#region PRIVATE_MEMBERS

		[Tooltip("Current item controller.")]
			[SerializeField] private ItemSlotController _itemSlot = null;

		[SerializeField] private ItemList _itemList = null;

		[Tooltip("Term containing phrase - No item chosen.")]
			[SerializeField] private I2.Loc.LocalizedString _noItemName = null;

		[Tooltip("Additional term (optional).")]
			[SerializeField] private TooltipTerm _additionalTooltipContent = null;

		#endregion // PRIVATE_MEMBERS

		#region PUBLIC_PROPERTIES

		public ItemSlotController ItemSlot
		{
			get { return _itemSlot; }
		}

		public ItemList ItemList
		{
			get { return _itemList; }
		}

		public I2.Loc.LocalizedString NoItem
		{
			get { return _noItemName; }
		}

		public TooltipTerm ExpeditionItemUITooltipTerm
		{
			get { return _additionalTooltipContent; }
		}

		#endregion

		public override bool IsValid()
		{
			// Only the item slot and a non-empty no-item term are required; _itemList and the
			// additional term are not checked.
			return _itemSlot !=null  && _itemSlot != null && _noItemName != null && !_noItemName.IsNullOrEmpty();
		}
	}

	/// <summary>
	/// Character slot content with a regular term, a dead term, and per-status terms kept as
	/// status/term pairs.
	/// </summary>
	public class ExpeditionCharacterUITooltipContent : TooltipContent
	{
		#region PRIVATE_MEMBERS

		[Tooltip("Current item controller.")] 
		[SerializeField] private ExpeditionCharacterSlotController _characterSlot = null;

		/// <summary>
		/// FormerlySerializedAs makes Unity load data stored under the field name
		/// _additionalTooltipContent into this field.
		/// </summary>
		[Tooltip("Regular tooltip term.")]
		[FormerlySerializedAs("_additionalTooltipContent")]
		[SerializeField] private I2.Loc.LocalizedString _regularTooltipContent = null;

		[Tooltip("Dead tooltip term.")]
		[SerializeField] private I2.Loc.LocalizedString _deadTerm = null;

		/// <summary>
		/// Serializable so the pairs can be edited in the inspector list below; nothing here
		/// prevents two pairs with the same status.
		/// </summary>
		[Serializable]
		public class StatusTermPair
		{
			[SerializeField] private CharacterStatus _status;
			[SerializeField] private I2.Loc.LocalizedString _term;

			public CharacterStatus Status { get { return _status; } }
			public I2.Loc.LocalizedString Term { get { return _term; } }
		}
		
		[SerializeField] private List<StatusTermPair> _termPairs = new List<StatusTermPair>();
		#endregion // PRIVATE_MEMBERS

		#region PUBLIC_PROPERTIES

		public ExpeditionCharacterSlotController CharacterSlot
		{
			get { return _characterSlot; }
		}

		public I2.Loc.LocalizedString RegularTooltipTerm
		{
			get { return _regularTooltipContent; }
		}

		public I2.Loc.LocalizedString DeadTooltipTerm
		{
			get { return _deadTerm; }
		}
		
		/// <summary>
		/// Returns the serialized list itself, so changes made by a caller affect this component.
		/// </summary>
		public List<StatusTermPair> TermPairs
		{
			get { return _termPairs; }
		}

		#endregion

		/// <summary>
		/// Only the slot is required; the regular, dead and status terms may be empty on a valid
		/// instance.
		/// </summary>
		public override bool IsValid()
		{
			return _characterSlot !=null;
		}
	}
}
