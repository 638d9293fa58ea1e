/*
 * Exception saying that only one instance of the given node ID may be on a canvas.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NodeAlreadyOnCanvasException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "There can be only one instance of {0} on this canvas.";



        public NodeAlreadyOnCanvasException(string nodeId) : base(string.Format(ERROR_MESSAGE, nodeId)) { }
    }
}
