using System;
using System.Collections;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    /// <summary>
    /// Carries any list; nodes read it as IList, so lists of characters, items or statuses all
    /// travel over it.
    /// </summary>
    public class ListConnection : IConnectionTypeDeclaration
    {
        public const string ID = "List";
        public string Identifier => ID;
        public Type Type => typeof(IList);
        public Color Color => Color.cyan;

        public string InKnobTex => "Textures/Knob_List.png";

        public string OutKnobTex => "Textures/Knob_List.png";

        public string InKnobFilledTex => "Textures/Knob_List_Filled.png";

        public string OutKnobFilledTex => "Textures/Knob_List_Filled.png";
    }
}
