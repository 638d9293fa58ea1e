/*
 * Answers whether a character currently carries a given status, as a boolean output. Both the
 * character and the status arrive through input ports, each backed by a serialized field holding
 * the editor-set value. GetValue refreshes the status and then the character from their inputs. It
 * then asks the character's runtime data about the status by its Id and casts the answer to the
 * caller's type.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Has Status Node", new Type[]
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
    public class HasStatusNode : CharacterNode
    {
        public const string ID = "HasStatusNode";
        const string NODE_NAME = "Has Status";
        const string CHAR_INPUT_NAME = "Character";
        const string STATUS_INPUT_NAME = "Status";
        const string OUTPUT_NAME = "Has Status";

        // Indices follow the order ports are added in Create: the character input comes first,
        // then the status input.
        const int CHAR_INPUT_INDEX = 0;
        const int STATUS_INPUT_INDEX = 1;
        const int OUTPUT_INDEX = 0;

        [SerializeField] CharacterStatus _status;
        [SerializeField] Character _character;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            HasStatusNode node = CreateInstance<HasStatusNode>();
            node.rect = new Rect( pos.x, pos.y, 200, 130 );
            node.name = NODE_NAME;
            node.CreateInput( CHAR_INPUT_NAME, CHAR_INPUT_NAME );
            node.CreateInput( STATUS_INPUT_NAME, "CharacterStatusConnection" );
            node.CreateOutput( OUTPUT_NAME, "Bool" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            // Both serialized references are carried over to the copy, which sits 20 units right
            // and below this node.
            HasStatusNode duplicate = (HasStatusNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._status = _status;
            duplicate._character = _character;
            return duplicate;
        }

        protected override void NodeEnable( ) { }
        protected override void NodeGUI( ) { }
        protected override void OnNodeValidate( ) { }

        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_INDEX )
            {
                throw new NodeOutputNotFoundException( output, ID );
            }

            // Each field is passed by reference so its input call can replace it. The HasStatus
            // lookup below uses whatever the fields hold after both calls.
            GetInputValue( Inputs[STATUS_INPUT_INDEX], ref _status, canvas );
            GetInputValue( Inputs[CHAR_INPUT_INDEX], ref _character, canvas );

            return CastValue<T>( _character.RuntimeData.HasStatus( _status.Id ) );
        }
    }
}
