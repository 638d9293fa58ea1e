/*
 * Exception with a fixed message for drawing node GUI before BeginDynamicNodeGUI or
 * BeginStaticNodeGUI was called.
 */
namespace RG.Lanterix.NodeEditor
{
    public class NodeGUIHasNotStartedException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "NodeGUI drawing was not initialized. Invoke BeginDynamicNodeGUI() or BeginStaticNodeGUI() first.";



        public NodeGUIHasNotStartedException() : base(ERROR_MESSAGE) { }
    }
}
