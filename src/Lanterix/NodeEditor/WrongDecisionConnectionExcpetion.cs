/*
 * Exception naming a node whose decision input and output connections do not match or whose data
 * is inconsistent.
 */
namespace RG.Lanterix.NodeEditor
{
    public class WrongDecisionConnectionExcpetion : LanterixNodeEditorException
    {
        private const string MESSAGE = "Node \"{0}\" has wrong input connection with output connection or there are inconsistent data.";



        public WrongDecisionConnectionExcpetion(string nodeId) : base(string.Format(MESSAGE, nodeId)) { }
    }
}
