/*
 * Copies each runtime resource's amount and icon into the UI entry with the same index.
 */
using RG.Lanterix.Survival;
using TMPro;

namespace RG.Lanterix.Scavenge
{
	public class ResourceStation : UnityEngine.MonoBehaviour
	{
		public PlayerResources playerResFile;
		public ResourceStationResource[] entries;

		public void Refresh()
		{
			// entries needs at least as many elements as RuntimeResources; extra entries are left
			// unchanged.
			for( var  i = 0; i < playerResFile.RuntimeResources.Count;i++)
			{
				GameResource g = playerResFile.RuntimeResources[i];
				entries[i].amount.text = g.Amount.ToString();
				entries[i].icon.sprite = g.Resource.Icon;
			}
		}
	}
}
