/*
 * Exception for an unconnected output, thrown by CheckAreAllFlowOutputsConnected for a Flow
 * output. It keeps the output index and node ID as read-only properties, so handlers can read them
 * without parsing the message.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NodeOutputNotFoundException : LanterixNodeEditorException
    {
        private int _outputId;
        private string _nodeId;

        private const string NODE_OUTPUT_NOT_FOUND_MESSAGE = "The {0} output is not connected in {1}";



        public NodeOutputNotFoundException(int outputId, string nodeId) : base(string.Format(NODE_OUTPUT_NOT_FOUND_MESSAGE, outputId, nodeId))
        {
            _outputId = outputId;
            _nodeId = nodeId;
        }



        public int OutputId
        {
            get { return _outputId; }
        }

        public string NodeId
        {
            get { return _nodeId; }
        }
    }
}
