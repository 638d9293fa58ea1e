/*
 * Holds a list of character statuses set up in the editor asset and finds one by id. The lookup
 * returns the first entry whose Is check accepts the id, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Core.Base;
using RG.Lanterix.Survival;
using System.Text;

namespace RG.Lanterix.Common
{
	[CreateAssetMenu(menuName = "60 Lanterix!/Characters/New Character Status list",
				fileName = "New Character Status list")]
	public class CharacterStatusList : RGScriptableObject
	{
		[SerializeField] List<CharacterStatus> _statuses = new List<CharacterStatus>();

		public CharacterStatus GetAvailableCharacterStatus(string id)
		{
			for (int i = 0; i < _statuses.Count; i++)
			{
				if (_statuses[i].Is(id))
				{
					return _statuses[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Each id is followed by a space, so the result ends with a trailing space and is empty
		/// for an empty list.
		/// </summary>
		public string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _statuses.Count; i++)
			{
				sb.AppendFormat("{0} ", _statuses[i].Id);
			}

			return sb.ToString();
		}
	}
}
