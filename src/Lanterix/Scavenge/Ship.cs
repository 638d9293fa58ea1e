/*
 * Declares a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class Ship : MonoBehaviour
	{
	}
}
