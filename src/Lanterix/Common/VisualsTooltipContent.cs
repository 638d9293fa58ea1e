/*
 * Tooltip data holding a single term; it is valid only when that term exists and has a non-empty
 * value.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Common
{
	public class VisualsTooltipContent : TooltipContent
	{
		[FormerlySerializedAs("Term")]
		public TooltipTerm TooltipTerm;

		public override bool IsValid()
		{
			return this.TooltipTerm != null && (string)this.TooltipTerm.Term != null && !this.TooltipTerm.Term.IsNullOrEmpty();
		}
	}
}
