/*
 * Exception for an unconnected output; the constructor takes the node ID first, but the message
 * prints the output first.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NotConnectedOutputException : LanterixNodeEditorException
    {
        private const string MESSAGE  = "Node Output \"{0}\"was not connected in {1} node.";



        public NotConnectedOutputException(string nodeId, int output) : base(string.Format(MESSAGE, output, nodeId)) { }
    }
}
