/*
 * Maps each listed SurvivalEvent's ID to the event so it can be looked up by ID. OnEnable runs
 * Build, which recreates the dictionary from _events, and OnDestroy clears it.
 * GetReferenceObjectByGUID throws when the ID is not in the dictionary.
 */
using System;
using System.Collections.Generic;
using RG.Core;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	[Serializable]
	[CreateAssetMenu(menuName = "60 Lanterix!/New SurvivalEvent Reference List",  fileName = "New SurvivalEvent Reference List")]
	public class SurvivalEventReferenceList : ObjectsReferenceList
	{
		private Dictionary<string, UnityEngine.Object> _objects;

		[SerializeField]
		private List<SurvivalEvent> _events = new List<SurvivalEvent>();

		public List<SurvivalEvent> Events {  get=> _events; set => _events = value; }

		private void OnEnable()
		{
			Build();
		}

		private void OnDestroy()
		{
			Destroy();
		}

		public override void Build()
		{
			_objects = new Dictionary<string, UnityEngine.Object>();

			for (int i = 0; i < _events.Count; i++)
			{
				// A null entry is skipped with a warning. For a repeated ID, the first event is
				// kept and an error is logged naming it.
				if (_events[i] == null)
				{
					Debug.LogWarning("Null event in SurvivalEventReferenceList");
				}
				else if (_objects.ContainsKey(_events[i].ID))
				{
					Debug.LogError(string.Format("Duplicate ID. Object in dictionary: {0}.",_objects[_events[i].ID].name));
				}
				else
				{
					_objects.Add(_events[i].ID, _events[i]);
				}
			}
		}

		public override void Destroy()
		{
			if (_objects != null)
			{
				_objects.Clear();
			}
		}

		public override UnityEngine.Object GetReferenceObjectByGUID(string id)
		{
			if (_objects.ContainsKey(id))
			{
				return _objects[id];
			}
			else
			{
				throw new Exception(string.Format("There is no {0} in dictionary", id));
			}
		}
	}
}
