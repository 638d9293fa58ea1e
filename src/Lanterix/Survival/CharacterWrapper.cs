/*
 * Character snapshot: ID, captain and lock flags, current and previous status IDs, needs,
 * attributes, a localized history and an end-of-game slide flag.
 */
using System.Collections.Generic;
using I2.Loc;

namespace RG.Lanterix.Survival
{
	internal struct CharacterWrapper
	{
		public string ID;
		public bool IsCaptain;
		public List<string> CurrentStatusesID;
		public List<string> PreviousStatusesID;
		public List<NeedWrapper> Needs;
		public bool IsLocked;
		public bool ShowsEndOfGameSlide;
		public List<LocalizedString> History;
		public List<AttributeWrapper> Attributes;
	}
}
