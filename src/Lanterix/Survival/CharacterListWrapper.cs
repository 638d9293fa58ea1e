/*
 * Serializable list of character strings plus a StartCrewMember integer.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	[Serializable]
	internal struct CharacterListWrapper
	{
		public List<string> CharactersList;
		public int StartCrewMember;
	}
}
