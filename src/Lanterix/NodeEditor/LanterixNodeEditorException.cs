/*
 * Abstract base for the node editor's exceptions, carrying only a message.
 */
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    public abstract class LanterixNodeEditorException : UnityException
    {
        protected LanterixNodeEditorException(string message) : base(message) { }
    }
}
