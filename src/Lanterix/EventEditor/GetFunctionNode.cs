/*
 * Exposes one serialized NodeFunction reference as the node's only output, so graphs on the listed
 * canvas types can hand that function to other nodes. Create builds the node with a single output
 * port. Duplicate copies the stored reference onto a new node. GetValue returns that reference
 * cast to the requested type. There are no inputs, so the value is whatever was assigned in the
 * editor.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// The type list limits which canvas types offer this node, and the leading false keeps it
    /// visible in the node menu.
    /// </summary>
    [Node( false, "Function Nodes/Get Function Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
        typeof( GoalEditor.Goal ),
        typeof( ConditionEvent ),
    } )]
    public class GetFunctionNode : EventNode
    {
        public const string ID = "EE_GetFunctionNode";
        public const string NODE_NAME = "Get Function Node";
        public const string OUTPUT_NAME = "Function";
        public const int OUTPUT_INDEX = 0;

        [SerializeField]
        private NodeFunction _function = null;

        public override string GetID => ID;
        public NodeFunction Function => _function;

        public override Node Create( Vector2 pos )
        {
            GetFunctionNode node = CreateInstance<GetFunctionNode>();
            node.rect = new Rect( pos.x, pos.y, 200, 120 );
            node.name = NODE_NAME;
            node.CreateOutput( OUTPUT_NAME, "NodeFunction" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            // The copy is placed relative to this node's own rect rather than at pos. For example,
            // a node at (100, 40) yields a copy at (120, 60).
            GetFunctionNode duplicate = (GetFunctionNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._function = _function;
            return duplicate;
        }

        protected override void NodeEnable() { }
        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        // Only output 0 exists. An unassigned function throws instead of being cast, so this
        // method does not return a null function.
        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_INDEX )
                throw new NotExistingOutputException( GetID, output );

            if( _function == null )
                throw new UnityException( "No function provided for Get Function Node!" );

            return CastValue<T>( _function );
        }

        public override string ToString()
        {
            return _function.ToString();
        }
    }
}
