/*
 * Reads the current value of one need for a character and offers it as a float output. The
 * character arrives through the single input port. The need is fixed in the editor as a serialized
 * field and has no port. GetValue refreshes the character from the input, looks the need up by its
 * Id in that character's runtime data, and returns the need's Value.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Get Need Value Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
        typeof( ConditionEvent )
    } )]
    public class GetNeedValueNode : CharacterNode
    {
        const string OUTPUT_NAME = "Value";
        const string INPUT_NAME = "Character";

        // Both index constants are 0 because Create adds exactly one input and one output. Adding
        // ports changes these indices.
        const int CHARACTER_INPUT_INDEX = 0;

        const int OUTPUT_INDEX = 0;

        const string NODE_NAME = "Get Need Value";
        public const string ID = "getNeedValueNode";

        [SerializeField]
        Character _character;

        [SerializeField]
        CharacterNeed _need;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            GetNeedValueNode node = CreateInstance<GetNeedValueNode>();
            node.rect = new Rect( pos.x, pos.y, 175, 50 );
            node.name = NODE_NAME;
            node.CreateInput( INPUT_NAME, INPUT_NAME );

            node.CreateOutput( OUTPUT_NAME, "Float" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            GetNeedValueNode duplicate = (GetNeedValueNode)Create( rect.position + new Vector2( 20, 20 ) );
            // Both the character and the need are copied, so the duplicate queries the same need
            // even before its input is connected.
            duplicate._character = _character;
            duplicate._need = _need;
            return duplicate;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_INDEX )
            {
                throw new NodeOutputNotFoundException( output, ID );
            }

            // The serialized field is passed by reference, so this call can replace it. Whatever
            // the field holds afterwards is the character queried on the next line.
            GetInputValue( Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas );

            float returnValue = _character.RuntimeData.GetNeedById( _need.Id ).Value;

            return CastValue<T>( returnValue );
        }
    }
}
