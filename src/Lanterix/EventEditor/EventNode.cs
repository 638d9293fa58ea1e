using NodeEditorFramework;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    public abstract class EventNode : LanterixNode
    {
        #region Properties
        public bool Paused { get; protected set; }

        /// <summary>
        /// When the node sits inside a NodeFunction canvas, the event is taken from that function's
        /// original canvas; otherwise the parent canvas itself is cast, which throws if it is not a
        /// LanterixEvent.
        /// </summary>
        protected LanterixEvent ParentEvent
        {
            get
            {
                var nodeFunction = ParentCanvas as NodeFunction;

                if(nodeFunction != null) {
                    return nodeFunction.GetOriginalCanvasAs<LanterixEvent>();
                }

                return (LanterixEvent) ParentCanvas;
            }
        }

        #endregion

        protected EventNode() {}

        #region Methods
        public void Resume() {  }

        /// <summary>
        /// Nodes without inputs are skipped; only the first input is checked, and only when it is a
        /// Flow input.
        /// </summary>
        protected override void OnNodeValidate()
        {
            if(Inputs == null || Inputs.Count <= 0)
            {
                return;
            } 

            if(Inputs[0].isConnected == false
                && Inputs[0].typeID.Equals("Flow"))
            {
                // The three spellings differ only in leading spaces, so padded "In" labels are
                // matched too; a flow input under any other name gives no warning.
                if(Inputs[0].name == "In"
                    || Inputs[0].name == "    In"
                    || Inputs[0].name == "     In")
                {
                    // A warning, not an error: the node stays valid but can never be reached.
                    LogMessage(string.Format("IN flow input is not connected in node {0}. " +
                        "This node will never be invoked.", GetID),
                        Node.EMessageType.WARNING);
                }
            }
        }
        #endregion
    }
}
