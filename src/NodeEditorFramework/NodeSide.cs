/*
 * Node sides with explicit values: Bottom 1, Right 2, Top 3 and Left 4. No member is 0.
 */
namespace NodeEditorFramework
{
	public enum NodeSide { Bottom = 1, Top = 3, Right = 2, Left = 4 }
}
