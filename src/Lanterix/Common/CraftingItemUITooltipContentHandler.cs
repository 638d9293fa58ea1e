/*
 * Fills a crafting tooltip from a CraftingItemUITooltipContent. The name line gets an expedition
 * suffix when an expedition is ongoing and the content asks for it, and a row of time icons is
 * sized from the operation's minimum and maximum days. Each resource slot is then filled from the
 * resource at the same index. Recycling shows the gain as "+N". Any other action shows
 * held/required counts in green or red, depending on whether the player's resources can be locked
 * for it. Time icon images are pooled in _currentTimesIcons across calls: they are created on
 * demand and hidden when not needed.
 */
using System.Collections.Generic;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
	public class CraftingItemUITooltipContentHandler : TooltipContentHandler
	{
		[SerializeField]
		private TextMeshProUGUI _itemNameField;

		/// <summary>
		/// Matched by index to the operation's resource list; slots past the resource count are
		/// hidden, and resources past the slot count are not shown.
		/// </summary>
		[SerializeField] private CraftingSummaryController.SummarySlotController[] _resources;

		[SerializeField] private LengthsRanges _lengthsRanges;
		[SerializeField] private Transform _timeHolder;
		[SerializeField] private GameObject _timeIconPrefab;
		[SerializeField] private Sprite _timeIcon;
		/// <summary>
		/// Pool of time icons kept between HandleContent calls; this class only adds to it, and
		/// SetIcons deactivates the entries it does not use.
		/// </summary>
		private List<Image> _currentTimesIcons = new List<Image>();

		[SerializeField] private PlayerResources _playerResources;
		[SerializeField] private ExpeditionData _expeditionData;

		[SerializeField] private I2.Loc.LocalizedString _operationTimeTerm;
		[SerializeField] private I2.Loc.LocalizedString _onExpeditionTerm;

		public override void HandleContent(TooltipContent content)
		{
			var d = content as CraftingItemUITooltipContent;
			// Content of the wrong type logs an error and returns, leaving the tooltip text and
			// slots as they were.
			if ( d == null )
			{
				Debug.LogErrorFormat("Given content {0} is not a CraftingItemUITooltipContent in {1}", content, name);
				return;
			}

			var craftingOperation = d.GetOperationCost();
			if ( craftingOperation == null )
			{
				Debug.LogError("We're trying to set crafting operation information but craftingOperation is null.");
				return;
			}

			bool onExpedition = _expeditionData.RuntimeData.IsOngoing;
			// The suffix needs both an ongoing expedition and the content's DisplayOnExpeditonText
			// flag; otherwise it is empty, and the name is followed by a trailing space.
			string onExpeditionText = onExpedition && d.DisplayOnExpeditonText == true ? _onExpeditionTerm.ToString() : string.Empty;
			_itemNameField.text = $"{d.Name} {onExpeditionText}";

			// Times to build.
			SetIcons(_currentTimesIcons, _timeHolder, _timeIcon, _lengthsRanges.GetAmountOfLengthsIconsForRange(craftingOperation.MinDays, craftingOperation.MaxDays));

			for ( int i = 0; i < _resources.Length; ++i )
			{
				if ( i < craftingOperation.Resources.Count )
				{
					// Activated first; the branches below may hide the slot again when its amount
					// is zero.
					_resources[i].SetActive(true);

					// Recycling yields resources, so the amount is shown as a gain with no check
					// of what the player holds.
					if ( d.CraftingAction == EPlannedCraftingAction.RECYCLE )
					{
						if ( craftingOperation.Resources[i].Amount != 0 )
						{
							_resources[i].SetActive(true);
							_resources[i].SetTextAndIcon(craftingOperation.Resources[i].Resource.Icon, $"+{craftingOperation.Resources[i].Amount}");
						}
						else
						{
							_resources[i].SetActive(false);
						}
					}
					else
					{
						string resourceColor = _playerResources.CanLockForCraftingUI(craftingOperation.Resources[i]) ? "green" : "red";
						// Clamped to 0..Amount so the shown count never exceeds the requirement:
						// holding 7 of 5 shows "5/5", and a reported -1 shows "0/5".
						int playerResourceCount = Mathf.Clamp(_playerResources.GetResourceValueForCraftingUI(craftingOperation.Resources[i].Resource), 0, craftingOperation.Resources[i].Amount);

						if ( craftingOperation.Resources[i].Amount != 0 )
						{
							_resources[i].SetActive(true);
							_resources[i].SetTextAndIcon(craftingOperation.Resources[i].Resource.Icon, $"<color={resourceColor}>{playerResourceCount}/{craftingOperation.Resources[i].Amount}</color=" + resourceColor + ">");
						}
						else
						{
							_resources[i].SetActive(false);
						}
					}
				}
				else
				{
					_resources[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Reuses pooled images by index and instantiates _timeIconPrefab under parent only when
		/// the pool is too short, whatever prefab the caller has in mind. Example: with a pool of 4
		/// and amount 2, slots 0-1 get the sprite and slots 2-3 are hidden; with a pool of 1 and
		/// amount 3, two new icons are created.
		/// </summary>
		void SetIcons(List<Image> currentIcons, Transform parent, Sprite newSprite, int amount)
		{
			for ( int i = 0; i < amount; i++ )
			{
				Image targetIcon;
				if ( currentIcons.Count <= i )
				{
					// Not enough icons, better add something.
					GameObject iconInstance = Instantiate(_timeIconPrefab, parent, false);
					// The prefab is expected to carry an Image on its root, since its sprite is
					// set right after.
					targetIcon = iconInstance.GetComponent<Image>();
					currentIcons.Add(targetIcon);
				}
				else
				{
					// We already have something in this slot.
					targetIcon = currentIcons[i];
					targetIcon.gameObject.SetActive(true);
				}

				targetIcon.sprite = newSprite;
			}

			// Hides icons left over from an earlier, longer row; they stay in the pool for reuse.
			if ( currentIcons.Count > amount )
			{
				for ( int i = amount; i < currentIcons.Count; i++ )
				{
					currentIcons[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
