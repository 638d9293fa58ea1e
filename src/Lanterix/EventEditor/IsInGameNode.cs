/*
 * Tells whether a character is among the characters currently in game, as a boolean output. The
 * character comes through one input port backed by a serialized field. GetValue refreshes that
 * field from the input, then checks membership in the character manager's in-game list, which is
 * fetched fresh on each call.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Is In Game Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
        typeof( ConditionEvent ),
        typeof( GoalEditor.Goal )
    } )]
    public class IsInGameNode : CharacterNode
    {
        public const string ID = "isInGameNode";
        const string NODE_NAME = "Is In Game";
        const string INPUT_NAME = "Character";
        const string OUTPUT_NAME = "Is In Game";

        const int CHARACTER_INPUT_INDEX = 0;
        const int OUTPUT_INDEX = 0;

        [SerializeField] Character _character;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            IsInGameNode node = CreateInstance<IsInGameNode>();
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
            IsInGameNode duplicate = (IsInGameNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._character = _character;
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

            // Passed by reference so the input call can replace the field. The membership check
            // below uses whatever the field holds afterwards.
            GetInputValue( Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas );

            // Contains uses the default equality for Character, so the result is true only when an
            // equal entry is in CharactersInGame. An empty list gives false.
            return CastValue<T>( CharacterManager.Instance.GetCharacterList().CharactersInGame.Contains( _character ) );
        }
    }
}
