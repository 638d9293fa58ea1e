/*
 * Exception for a node function that was invoked without an implementation. One constructor takes
 * a delegate and uses its method's name; the other takes the name as text.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    public class FunctionNotImplementedException : LanterixNodeEditorException
    {
        private const string FUNCTION_NOT_IMPLEMENTED_WARNING = "{0} function was not implemented in node {1} but it was invoked.";



        public FunctionNotImplementedException(Delegate method, string nodeId) : base(string.Format(FUNCTION_NOT_IMPLEMENTED_WARNING, method.Method.Name, nodeId)) { }
        public FunctionNotImplementedException(string method, string nodeId) : base(string.Format(FUNCTION_NOT_IMPLEMENTED_WARNING, method, nodeId)) { }
    }
}
