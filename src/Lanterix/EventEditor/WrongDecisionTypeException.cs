/*
 * Exception for a decision of the wrong type; it formats the expected type first, then the type
 * found.
 */
using RG.Lanterix.NodeEditor;
using System;

namespace RG.Lanterix.EventEditor
{
    public class WrongDecisionTypeException : LanterixNodeEditorException
    {
        private const string MESSAGE = "Wrong decision type!. Expected decision type was: {0}, found: {1}.";



        public WrongDecisionTypeException(Type expectedType, Type decisionType) : base(string.Format(MESSAGE, expectedType, decisionType)) { }
    }
}
