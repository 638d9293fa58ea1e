/*
 * Pairs one character status with three events: entering it, staying in it each day, and leaving
 * it. Each is exposed through a read-only property. All values come from serialized fields set in
 * the inspector, and nothing here runs the events.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class CharacterStatusBehaviour
    {
		[Tooltip("The stats for which these behaviours are defined.")]
        [SerializeField] CharacterStatus _status;

		[Tooltip("The event that will be run when the character gains this status.")]
        [SerializeField] SystemStatusEvent _onStatusEnterEvent;

		[Tooltip("The event that will be run each day while the character remains in this status.")]
        [SerializeField] SystemStatusEvent _onStatusPersistEvent;

		[Tooltip("The event that will be run when the character exits this status.")]
        [SerializeField] SystemStatusEvent _onStatusExitEvent;

        public CharacterStatus Status { get { return _status; } }
        public SystemStatusEvent OnStatusEnterEvent { get { return _onStatusEnterEvent; } }
        public SystemStatusEvent OnStatusPersistEvent { get { return _onStatusPersistEvent; } }
        public SystemStatusEvent OnStatusExitEvent { get { return _onStatusExitEvent; } }
	}
}
