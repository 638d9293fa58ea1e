/*
 * Exception for a parameter name missing from a LanterixEvent; the message names the parameter
 * first, then the event.
 */
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    public class LanterixEventParameterNotFoundException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "There is no parameter named {0} in LanterixEvent {1}";



        public LanterixEventParameterNotFoundException(LanterixEvent lanterixEvent, string parameterName) : base(string.Format(ERROR_MESSAGE, parameterName, lanterixEvent.name)) { }
    }
}
