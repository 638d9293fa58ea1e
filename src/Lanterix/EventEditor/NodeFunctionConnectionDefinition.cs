/*
 * One named, typed connection of a NodeFunction: name and type id are saved with the asset, while
 * RuntimeValue carries the value for the current call.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[Serializable]
	public class NodeFunctionConnectionDefinition {
		/// <summary>
		/// Targeting the backing field keeps the runtime value out of serialization.
		/// </summary>
		[field:NonSerialized]
		public	object		RuntimeValue				{ get; set; }
		[SerializeField]
		[Tooltip("Name of the connection.")]
		private					string	_connectionName;
		public					string	ConnectionName				{
			get { return _connectionName; }
			set { _connectionName = value; }
		}
		[SerializeField]
		[Tooltip("Type of the connection..")]
		private					string	_connectionTypeId = "Int";
		public					string	ConnectionTypeId			{
			get { return _connectionTypeId; }
			set { _connectionTypeId = value; }
		}

		public enum EConnectionDefinitionMatchState {
			MATCHING = 0,
			NOT_FOUND,
			DIFFERENT_TYPE
		}
		
	}
}
