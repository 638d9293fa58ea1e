/*
 * Exception with a fixed message for node GUI drawing begun twice or left unfinished.
 */
namespace RG.Lanterix.NodeEditor
{
    public class MismatchedNodeGUIException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "Node GUI has already started or hasn't finished successufly.";



        public MismatchedNodeGUIException() : base(ERROR_MESSAGE) { }
    }
}
