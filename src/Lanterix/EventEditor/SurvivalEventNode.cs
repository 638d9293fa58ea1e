/*
 * Supplies a stored survival event as a value for other nodes. The event sits in the serialized
 * _event field. Create gives the node a single SurvivalEvent output, and GetValue hands that event
 * back cast to the requested type.
 */
using System;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;


namespace RG.Lanterix.EventEditor
{
	[Node( false, "Type Nodes/Survival Event Node", typeof(SurvivalEvent),typeof(ReportEvent), typeof(GoalEditor.Goal), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(ConditionEvent) )]
	public class SurvivalEventNode : EventNode
	{
		public const string ID = "EE_SurvivalEventNode";
		private const string NODE_NAME = "Survival Event";
		private const string OUTPUT_NAME = "Event";
		private const int OUTPUT_INDEX = 0;
		
		
		[SerializeField]
		private SurvivalEvent _event;


        public SurvivalEventNode() { }

        public override string GetID { get { return ID; } }

        public override Node Create( Vector2 pos )
		{
			var node = CreateInstance<SurvivalEventNode>();
			
			node.rect = new Rect(pos.x,pos.y, 180, 100);
			node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_NAME,"SurvivalEvent");
			
			return node;
		}

        /// <summary>
        /// Built through Create and placed 20 units right and down of this node.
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

        /// <summary>
        /// Left empty, so this node adds no validation messages of its own.
        /// </summary>
        protected override void OnNodeValidate() { }

        public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			// Any index other than 0 throws NodeOutputNotFoundException.
			if ( output != OUTPUT_INDEX )
			{
				throw new NodeOutputNotFoundException( output, this.GetID );
			}

			return this.CastValue<T>( this._event );
		}
	}
}
