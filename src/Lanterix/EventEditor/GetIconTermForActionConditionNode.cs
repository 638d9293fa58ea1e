/*
 * Offers the icon term of a serialized action condition on a single output typed as a localized
 * string. The condition is picked in the editor rather than fed through an input. GetValue checks
 * the output index, rejects an unset condition, then casts the condition's IconTerm to the
 * caller's type. Duplicate carries the same condition reference over to the copy, offset 20 units
 * right and below this node.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Utility Nodes/Get Icon Term For Action Condition Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
        typeof( GoalEditor.Goal ),
    } )]
    public class GetIconTermForActionConditionNode : CharacterNode
    {
        public const string ID = "GetIconTermForActionConditionNode";
        public const string NODE_NAME = "Get Icon Term For Action Condition Node";
        public const string OUTPUT_NAME = "Icon Term";
        public const int OUTPUT_OUT_INDEX = 0;

        [SerializeField]
        private BaseActionCondition _actionCondition = null;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            GetIconTermForActionConditionNode node = CreateInstance<GetIconTermForActionConditionNode>();
            node.rect = new Rect( pos.x, pos.y, 200, 90 );
            node.name = NODE_NAME;
            // The output's connection type is given by name here. The value itself is IconTerm
            // cast to whatever T the reading node requests.
            node.CreateOutput( OUTPUT_NAME, "LocalizedString" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            GetIconTermForActionConditionNode duplicate = (GetIconTermForActionConditionNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._actionCondition = _actionCondition;
            return duplicate;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        // IconTerm is read from the condition on every call rather than cached, so each evaluation
        // sees the condition's current term. An output index other than 0 throws before the
        // condition is checked.
        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_OUT_INDEX )
                throw new NotExistingOutputException( GetID, output );

            if( _actionCondition == null )
                throw new UnityException( "Action Condition has not been set." );

            return CastValue<T>( _actionCondition.IconTerm );
        }

        public override string ToString()
        {
            return _actionCondition.IconTerm.ToString();
        }
    }
}
