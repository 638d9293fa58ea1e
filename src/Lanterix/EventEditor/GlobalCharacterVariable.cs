/*
 * A Character variable asset that saves through its save event. Serialize stores only the
 * character's ID, or an empty string when no character is set. Deserialize resolves that ID back
 * to a Character through the save event's GetReferenceObjectByID. Static variables skip
 * registration, and ResetData restores the initial value.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using UnityEngine;
using System;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Characer Variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New character variable")]
	public class GlobalCharacterVariable : Variable<Character>, ISaveable
	{
		private const string GLOBAL_CHAR_VAR_PREFIX = "GlobalCharacterVar";

		private string _typeConnection = "Character";

		public override string TypeConnection => _typeConnection;

		public override Type GetVariableType => typeof(Character);

		public override object GetValue()
        {
            return Value;
        }

		private void OnEnable()
		{
			Register();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Unregister();
		}

		#region SAVEABLE

		public string Serialize()
		{
			StringWrapper w = new StringWrapper();
			w.Value = Value != null ? Value.ID : string.Empty;
			return JsonUtility.ToJson(w);
		}

		public void Deserialize(string jsonData)
		{
			StringWrapper w = JsonUtility.FromJson<StringWrapper>(jsonData);
			// An empty ID leaves the current Value as it is, so a saved empty slot does not clear
			// the variable on load.
			if (!string.IsNullOrEmpty(w.Value))
			{
				Value = (Character)_saveEvent.GetReferenceObjectByID(w.Value);
			}
		}

		public void Register()
		{
			if (!_isStatic)
			{
				if (_saveEvent)
					_saveEvent.RegisterListener(this);
				else
				 	Debug.Log(string.Format("Global character variable {0} has not set Save Event",name));
			}
		}

		public void Unregister()
		{
			if (!_isStatic && _saveEvent)
			{
				_saveEvent.UnregisterListener(this);
			}
		}

		public string ID => Guid;

		public void ResetData()
		{
			Value = _initialValue;
		}

		#endregion

		public override string GuidPrefix { get => GLOBAL_CHAR_VAR_PREFIX; }
	}
}
