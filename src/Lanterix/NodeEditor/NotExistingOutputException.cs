/*
 * Exception for a request for an output index a node lacks; AddNode throws it for any index other
 * than 0.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NotExistingOutputException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "{0} doesn't have output of id {1}";



        public NotExistingOutputException(string nodeId, int outputId) : base(string.Format(ERROR_MESSAGE, nodeId, outputId)) { }
    }
}
