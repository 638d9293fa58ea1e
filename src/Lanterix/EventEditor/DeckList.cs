/*
 * Asset that keeps an editor-assigned list of decks and exposes that same list object through
 * Decks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	[Serializable]
	[CreateAssetMenu(fileName = "New Deck List", menuName = "60 Lanterix!/Create Deck List")]
	public class DeckList : ScriptableObject
	{
		[SerializeField] private List<Survival.Deck> _decks;
		public List<Survival.Deck> Decks => _decks;
	}
}
