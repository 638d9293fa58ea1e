using System;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    /// <summary>
    /// Carries a value of any type, such as a list element; the reading node casts it.
    /// </summary>
    public class ObjectConnection : IConnectionTypeDeclaration
    {
        public const string ID = "Object";
        public string Identifier => ID;
        public Type Type => typeof(object);
        public Color Color => Color.gray;

        public string InKnobTex => "Textures/Knob_Object.png";

        public string OutKnobTex => "Textures/Knob_Object.png";

        public string InKnobFilledTex => "Textures/Knob_Object_Filled.png";

        public string OutKnobFilledTex => "Textures/Knob_Object_Filled.png";
    }
}
