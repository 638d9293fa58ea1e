/*
 * Context kinds with explicit values: Node 0, Canvas 1 and Toolbar 2.
 */
namespace NodeEditorFramework
{
	public enum ContextType { Node = 0, Canvas = 1, Toolbar = 2 }
}
