/*
 * Provides a fixed string as a source value for other nodes. The text lives in the serialized
 * _value field. Create adds a single String output, and GetValue returns that text cast to the
 * requested type.
 */
using System;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;


namespace RG.Lanterix.EventEditor
{
	[Node( false, "Type Nodes/String Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas) )]
	public class StringNode : CalculationNode
	{
		public const string ID = "EE_StringNode";
		private const string NODE_NAME = "String Node";
		private const string OUTPUT_NAME = "Value";
		private const int OUTPUT_INDEX = 0;
		
		
		[SerializeField]
		private string _value = string.Empty;


        public StringNode() { }

        public override string GetID { get { return ID; } }

        public override Node Create( Vector2 pos )
		{
			var node = CreateInstance<StringNode>();
			
			node.rect = new Rect(pos.x,pos.y, 180, 100);
			node.name = NODE_NAME;
            
            node.CreateOutput(OUTPUT_NAME,"String");
			
			return node;
		}

        /// <summary>
        /// Built through Create and placed 20 units right and down from this node.
        /// </summary>
        public override Node Duplicate( Vector2 pos )
        {
            return this.Create( rect.position + new Vector2( 20, 20 ) );
        }

        protected override void NodeEnable()
		{

        }

		protected override void NodeGUI()
		{
		}

		public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			// Only output 0 exists; any other index raises NodeOutputNotFoundException, with the
			// index passed first and the ID second.
			if ( output != OUTPUT_INDEX )
			{
				throw new NodeOutputNotFoundException( output, this.GetID );
			}

			return this.CastValue<T>( this._value );
		}
	}
}
