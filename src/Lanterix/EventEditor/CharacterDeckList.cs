/*
 * Asset that keeps an editor-assigned list of character decks and exposes that same list object
 * through Decks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	[Serializable]
	[CreateAssetMenu(fileName = "New Character Deck List", menuName = "60 Lanterix!/Create Character Deck List")]
	public class CharacterDeckList : ScriptableObject
	{
		[SerializeField] private List<Survival.CharacterDeck> _decks;
		public List<Survival.CharacterDeck> Decks => _decks;
	}
}
