/*
 * Builds event-screen tooltip text for three content types: plain text, choice cards and the
 * confirm button. For a choice card the headline depends on the card's choice type. It can be an
 * item name, an attribute with its level (prefixed for crew or captain), or a character name
 * followed by either the blocking statuses or each attribute level. It can also be a fixed
 * yes/no/no-choice term, a resource with held/required counts, or a selectable/not-selectable
 * condition term. Every path then appends a newline and the content's optional additional term.
 */
using System;
using System.Text;
using RG.Lanterix.Survival;
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
	public class EventUITooltipContentHandler : TooltipContentHandler
	{
		[Tooltip("Text handler of tooltip.")]
		[SerializeField] private TextMeshProUGUI _text;

		/// <summary>
		/// Kept between calls and written only by the choice-card overload.
		/// </summary>
		private string _decisionName;

		[SerializeField] private LocalizedString _yesDecisionName;
		[SerializeField] private LocalizedString _noDecisionName;
		[SerializeField] private LocalizedString _noChoiceName;
		[SerializeField] private LocalizedString _crewAttributeTerm;
		[SerializeField] private LocalizedString _captainAttributeTerm;
		/// <summary>
		/// Inserted directly into a TextMeshPro color tag, so each localized value must be a valid
		/// color such as the hex code described.
		/// </summary>
		[Tooltip("Hex RGB code for color representing negative statuses, like #FF0000")]
		[SerializeField] private LocalizedString _negativeColor;

		private string _termString;

		[Tooltip("Panel confirm button.")]
		[SerializeField] private Button _confirmButton;

		public override void HandleContent( TooltipContent content )
		{
			// Checks run in this order and use Unity object truthiness on the as-cast, so the
			// first matching type wins.
			if ( ( content ) as TextTooltipContent )
			{
				HandleItemTooltipContent(( TextTooltipContent ) ( object ) content);
			}
			else if ( ( content ) as EventCardsUITooltipContent )
			{
				HandleItemTooltipContent(( EventCardsUITooltipContent ) ( object ) content);
			}
			else if ( ( content ) as UIButtonTooltipContent )
			{
				HandleItemTooltipContent(( UIButtonTooltipContent ) ( object ) content);
			}
		}

		private void HandleItemTooltipContent( TextTooltipContent content )
		{
			if ( string.IsNullOrEmpty(content.TTerm.Term) )
			{
				_termString = string.Empty;
			}
			else
			{
				_termString = content.TTerm.Term;
			}

			_text.text = string.Format("{0}{1}{2}", content.TextTerm, Environment.NewLine, _termString);
		}

		private void HandleItemTooltipContent( EventCardsUITooltipContent content )
		{
			if ( content.Choice.GetChoiceType() == EPlayerChoice.ITEM )
			{
				_decisionName = content.Choice.GetItemValue().BaseStaticData.Name;
			}
			else if ( content.Choice.GetChoiceType() == EPlayerChoice.ATTRIBUTE )
			{
				Character currentCharacter = content.Choice.Character;
				CharacterAttribute currentAttribute = content.Choice.GetAttributeValue();

				if ( currentCharacter == null )
				{
					// With no character the attribute belongs to the whole crew, so the level
					// comes from the team value and the crew prefix is added.
					float attributeValue = CharacterAttribute.CalculateTeamAttributeValue(currentAttribute.Id);
					_decisionName = $"{_crewAttributeTerm} {currentAttribute.Name} ({currentAttribute.GetAttributeLevel(attributeValue).Name})";
				}
				else if ( currentCharacter == CharacterManager.Instance.GetCharacterList().CharactersInGame[0] )
				{
					// The first character in the game list is shown with the captain prefix; the
					// level comes from that character's own attribute value.
					float attributeValue = currentCharacter.RuntimeData.GetAttributeById(content.Choice.GetAttributeValue().Id).Value;
					_decisionName = $"{_captainAttributeTerm} {currentAttribute.Name} ({currentAttribute.GetAttributeLevel(attributeValue).Name})";
				}
				else
				{
					// Any other character gets its attribute name and level with no prefix.
					float attributeValue = currentCharacter.RuntimeData.GetAttributeById(content.Choice.GetAttributeValue().Id).Value;
					_decisionName = $"{currentAttribute.Name} ({currentAttribute.GetAttributeLevel(attributeValue).Name})";
				}
			}
			else if ( content.Choice.GetChoiceType() == EPlayerChoice.CHARACTER )
			{
				Character character = content.Choice.GetCharacterValue();
				_decisionName = "<b>" + character.StaticData.FullName + "</b>";
				
				// When any status blocks selection, the tooltip lists only those statuses instead
				// of attributes. For example, two blocking statuses give the bold name, a blank
				// line, then two status lines in the negative color.
				if ( character.RuntimeData.HasStatusPreventingSelectionInEventChoices() )
				{
					StringBuilder strBuilder = new StringBuilder(_decisionName);
					// The first AppendLine ends the name line and the second adds the blank line.
					strBuilder.AppendLine().AppendLine();
					
					for ( int i = 0; i < character.RuntimeData.CurrentStatuses.Count; i++ )
					{
						if ( !character.RuntimeData.CurrentStatuses[ i ].AllowsSelectionInEventChoice )
						{
							strBuilder.AppendLine($"<color={_negativeColor}>{character.RuntimeData.CurrentStatuses[ i ].Name}</color>");
						}
					}
					
					_decisionName = strBuilder.ToString();
				}
				else
				{
					// The newline here, plus the one before each attribute, puts a blank line
					// under the name. Two attributes give: name, blank line, "A: level", "B:
					// level".
					_decisionName = $"{_decisionName}{Environment.NewLine}";
					for ( int i = 0; i < character.RuntimeData.CurrentAttributes.Count; i++ )
					{
						var attributeValue = character.RuntimeData.CurrentAttributes[i];
						_decisionName += $"{Environment.NewLine}{attributeValue.Attribute.Name}: {attributeValue.Attribute.GetAttributeLevel(attributeValue.Value).Name}";
					}
				}
			}
			else if (content.Choice.GetChoiceType() == EPlayerChoice.NO_CHOICE)
			{
				_decisionName = _noChoiceName;
			}
			else if ( content.Choice.GetChoiceType() == EPlayerChoice.NO )
			{
				_decisionName = _noDecisionName;
			}
			else if ( content.Choice.GetChoiceType() == EPlayerChoice.YES )
			{
				_decisionName = _yesDecisionName;
			}
			else if (content.Choice.GetChoiceType() == EPlayerChoice.RESOURCE)
			{
				// Counts appear only when the card uses a resource with a positive amount;
				// otherwise just the resource name is shown.
				if (content.Choice.UseResource && content.Choice.GameResource.Amount > 0)
				{
					var pr = ItemManager.Instance.GetPlayerResources();
					
					// A card that is not interactable shows the player's held amount against the
					// requirement in red, for example "2/5". An interactable card shows the
					// requirement twice in green, for example "5/5", whatever is held.
					if (!content.Choice.Interactable) 
						_decisionName = $"{content.Choice.GameResource.Resource.Name}: <color=red>{pr.GetGameResourceById(content.Choice.GameResource.Resource.ID).Amount}/{content.Choice.GameResource.Amount}</color>";
					else
						_decisionName = $"{content.Choice.GameResource.Resource.Name}: <color=green>{content.Choice.GameResource.Amount}/{content.Choice.GameResource.Amount}</color>";
				}
				else
				{
					_decisionName = content.Choice.GameResource.Resource.Name;
				}
			}
			else if ( content.Choice.GetChoiceType() == EPlayerChoice.SPRITE )
			{
				// The condition's term is picked by whether the card can currently be chosen.
				if ( content.Choice.Interactable )
					_decisionName = content.Choice.ActionCondition.SelectableTerm;
				else
					_decisionName = content.Choice.ActionCondition.NotSelectableTerm;
			}

			// A null or empty term gives an empty string, so the text ends with a newline.
			if ( string.IsNullOrEmpty(content.EventCardsUITooltipTerm.Term) )
			{
				_termString = String.Empty;
			}
			else
			{
				_termString = content.EventCardsUITooltipTerm.Term;
			}

			_text.text = String.Format("{0}{1}{2}", _decisionName, Environment.NewLine, _termString);
		}

		private void HandleItemTooltipContent( UIButtonTooltipContent content )
		{
			string buttonType = string.Empty;

			// The headline follows the panel's confirm button state read at display time.
			if ( _confirmButton.interactable )
				buttonType = content.ActiveButtonTerm;
			else
				buttonType = content.InactiveButtonTerm;

			if ( string.IsNullOrEmpty(content.ButtonUITooltipTerm.Term) )
			{
				_termString = String.Empty;
			}
			else
			{
				_termString = content.ButtonUITooltipTerm.Term;
			}

			_text.text = string.Format("{0}{1}{2}", buttonType, Environment.NewLine, _termString);
		}
	}
}
