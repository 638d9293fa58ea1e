/*
 * Exception naming a node ID that was not found on the named canvas, ID first.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NodeNotFoundException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "Node of id: {0}, was not found on canvas: {1}.";



        public NodeNotFoundException(string nodeId, string canvasName) : base(string.Format(ERROR_MESSAGE, nodeId, canvasName)) { }
    }
}
