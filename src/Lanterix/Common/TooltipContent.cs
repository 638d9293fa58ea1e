/*
 * Base component for tooltip data, which TooltipController reads and checks through IsValid before
 * showing.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
	public abstract class TooltipContent : MonoBehaviour
	{
		public abstract bool IsValid();
	}
}
