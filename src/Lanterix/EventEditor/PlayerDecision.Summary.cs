using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Empty base type; nodes check the runtime subtype before reading a result.
	/// </summary>
	public partial class PlayerDecision
	{
	}
}
