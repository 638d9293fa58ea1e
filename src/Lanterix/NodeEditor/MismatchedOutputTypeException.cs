/*
 * Exception for an output whose value type differs from the requested type; the actual type is
 * named first.
 */
using System;

namespace RG.Lanterix.NodeEditor
{
    public class MismatchedOutputTypeException : LanterixNodeEditorException
    {
        private const string ERROR_MESSAGE = "This output is of the type {0}, not {1}";



        public MismatchedOutputTypeException(Type outputType, Type expectedType) : base(string.Format(ERROR_MESSAGE, outputType, expectedType)) { }
    }
}
