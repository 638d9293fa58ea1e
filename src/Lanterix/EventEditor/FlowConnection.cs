/*
 * Declares the "Flow" node-editor connection type: it carries no data value (void), draws white,
 * and uses one knob texture for inputs and outputs, plus a filled variant.
 */
using System;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public class FlowConnection : IConnectionTypeDeclaration
    {
        /// <summary>
        /// Exposes the identifier as a constant so code can use it without an instance.
        /// </summary>
        public const string ID = "Flow";
        public string Identifier => ID;
        public Type Type => typeof (void);
        public Color Color => Color.white;

        public string InKnobTex => "Textures/Knob_Flow.png";

        public string OutKnobTex => "Textures/Knob_Flow.png";

        public string InKnobFilledTex => "Textures/Knob_Flow_Filled.png";

        public string OutKnobFilledTex => "Textures/Knob_Flow_Filled.png";
    }
}
