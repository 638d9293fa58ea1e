using RG.Core.Data.DataTypes;
using UnityEngine;

namespace RG.Core.Flow.Abstractions
{
	/// <summary>
	/// Everything that happens during the game gets its data rather from a Session than StateMachine.
	/// </summary>
	public interface ISession
	{
		void StartSession();
		void EndSession();
		/// <summary>
		/// Session data lives here; IStateMachine documents GetValue and SetValue as reading and
		/// writing the Session.
		/// </summary>
		DualDictionary Values { get; }
	}
}
