/*
 * A bool variable asset that saves through the save event it references. OnEnable registers it
 * with that event and OnDestroy unregisters it, unless it is marked static. Serialize and
 * Deserialize wrap the value in a BoolWrapper as JSON, and ResetData puts back the initial value.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;
using System;

namespace RG.Lanterix.EventEditor
{
	[CreateAssetMenu(fileName = "New Bool Variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New bool variable")]
	public class GlobalBoolVariable : Variable<bool>, ISaveable
	{
		private const string GLOBAL_BOOL_VAR_PREFIX = "GlobalBoolVar";

		private string _typeConnection = "Bool";

		public override string TypeConnection => _typeConnection;

		public override object GetValue()
		{
			return Value;
        }

		public override Type GetVariableType => typeof(bool);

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
            BoolWrapper w = new BoolWrapper();
			w.Value = Value;
			return JsonUtility.ToJson(w);
		}

		public void Deserialize(string jsonData)
		{
			BoolWrapper w = JsonUtility.FromJson<BoolWrapper>(jsonData);
			Value = w.Value;
		}

		public void Register()
		{
			// Static variables skip registration. A non-static one with no save event set only
			// logs a message and is not registered.
			if (!_isStatic)
			{
				if(_saveEvent)
					_saveEvent.RegisterListener(this);
				else
					Debug.Log(string.Format("Global bool variable {0} has not set Save Event",name));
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

		public override string GuidPrefix { get => GLOBAL_BOOL_VAR_PREFIX; }
	}
}
