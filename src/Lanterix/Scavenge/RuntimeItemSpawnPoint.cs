/*
 * Spawn point that hides its own sprite, if it has one, when it starts, then finishes its start
 * coroutine after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class RuntimeItemSpawnPoint : ItemSpawnPoint
	{
		protected override IEnumerator Start()
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer != null)
			{
				spriteRenderer.enabled = false;
			}

			yield return null;
		}
	}
}
