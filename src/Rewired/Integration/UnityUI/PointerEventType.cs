/*
 * Defines the two pointer input sources, mouse or touch, that the Unity UI integration
 * distinguishes.
 */
using UnityEngine;

namespace Rewired.Integration.UnityUI {
	public enum PointerEventType
	{
		Mouse,
		Touch
	}
}
