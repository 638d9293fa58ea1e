/*
 * Contract for controllers that are given a state machine through a write-only property.
 */
namespace RG.Core.Flow.Abstractions
{
	public interface IController
	{
		IStateMachine StateMachine { set; }
	}
}
