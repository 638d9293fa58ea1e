/*
 * Describes a connection type: an identifier, the System.Type it carries, a color, and texture
 * strings for empty and filled in and out knobs.
 */
using UnityEngine;

namespace NodeEditorFramework
{
	public interface IConnectionTypeDeclaration
	{
		string Identifier { get; }
		System.Type Type { get; }
		Color Color { get; }
		string InKnobTex { get; }
		string OutKnobTex { get; }
		string InKnobFilledTex { get; }
		string OutKnobFilledTex { get; }
	}
}
