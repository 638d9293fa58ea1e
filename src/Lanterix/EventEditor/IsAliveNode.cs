/*
 * Tells whether a character is alive and offers the answer as a boolean output. The character
 * comes through one input port backed by a serialized field. GetValue refreshes that field from
 * the input and then asks the character's runtime data, so the answer reflects the character's
 * state at the moment of evaluation.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Is Alive Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
        typeof( GoalEditor.Goal ),
        typeof( ConditionEvent )
    } )]
    public class IsAliveNode : CharacterNode
    {
        public const string ID = "EE_isAliveNode";
        const string NODE_NAME = "Is Alive";
        const string INPUT_NAME = "Character";
        const string OUTPUT_NAME = "Is Alive";

        const int CHARACTER_INPUT_INDEX = 0;
        const int OUTPUT_INDEX = 0;

        [SerializeField] Character _character = null;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            IsAliveNode node = CreateInstance<IsAliveNode>();
            node.rect = new Rect( pos.x, pos.y, 200, 130 );
            node.name = NODE_NAME;
            node.CreateInput( INPUT_NAME, INPUT_NAME );
            node.CreateOutput( OUTPUT_NAME, "Bool" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            // The copy keeps the same serialized character and is placed 20 units right and below
            // this node, whatever pos is.
            IsAliveNode duplicate = (IsAliveNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._character = _character;
            return duplicate;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        // Only output 0 exists. Any other index throws before the input is read.
        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_INDEX )
            {
                throw new NodeOutputNotFoundException( output, ID );
            }

            // The field is passed by reference, so a character fetched here is written into it and
            // remains there for later reads.
            GetInputValue( Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas );

            return CastValue<T>( _character.RuntimeData.IsAlive() );
        }
    }
}
