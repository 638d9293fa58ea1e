/*
 * Asset listing expedition destinations. GetExpeditionDestinationOfId matches against each
 * destination's save ID (its Guid), not the Id in its static data, and returns the first match or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
	[CreateAssetMenu(menuName = "60 Lanterix!/New Destinations List", fileName = "New Destinations List")]
	public class DestinationsList : ScriptableObject
	{
		[SerializeField] private List<ExpeditionDestination> _expeditonDestinations = new List<ExpeditionDestination>();

		public List<ExpeditionDestination> ExpeditonDestinations => _expeditonDestinations;

		public ExpeditionDestination GetExpeditionDestinationOfId(string id)
		{
			for (int i = 0; i < _expeditonDestinations.Count; i++)
			{
				if (_expeditonDestinations[i].ID.Equals(id))
				{
					return _expeditonDestinations[i];
				}
			}

			return null;
		}
	}
}
