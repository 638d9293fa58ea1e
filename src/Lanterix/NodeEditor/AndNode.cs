/*
 * Combines Bool inputs with a logical AND and offers the outcome on one Bool output. _values keeps
 * a fallback for each input, in input order, and _alphabet supplies the letter used to name each
 * input. Create starts with inputs A and B. Duplicate copies the fallbacks and adds one lettered
 * input for every extra entry.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;


namespace RG.Lanterix.NodeEditor
{
	[Node( false, "Condition Nodes/And Node",typeof(GoalEditor.Goal), typeof(EventEditor.SurvivalEvent)
		,typeof(EventEditor.ReportEvent), typeof(EventEditor.SystemEvent)
		, typeof(EventEditor.NodeFunction), typeof(SystemStatusEvent),
		typeof(EventEditor.ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(EventEditor.ConditionEvent))]
	public class AndNode : ConditionNode
	{
		public const string ID = "PE_AndNode";

		/// <summary>
		/// Filled in the constructor rather than serialized, so every instance, including reloaded
		/// ones, gets the same 26 letters.
		/// </summary>
		private readonly char[] _alphabet;

		[SerializeField]
		private List<bool> _values;

		private const int OUTPUT_RESULT_INDEX = 0;

		public AndNode() { _alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();}

        public override string GetID { get{ return ID; } }

        public override Node Create( Vector2 pos )
		{
			var node = CreateInstance<AndNode>();
			node.rect = new Rect(pos.x, pos.y, 100, 85);
            node.name = "And";

            node.CreateInput("A", "Bool");
            node.CreateInput("B", "Bool");
			node.CreateOutput( "Result", "Bool");	
			node._values = new List<bool>(new[] {false, false});
			return node;
		}
        public override Node Duplicate( Vector2 pos )
        {
            AndNode newNode = (AndNode)this.Create( this.rect.position + new Vector2( 20, 20 ) );
            newNode._values = new List<bool>(this._values);
            // Entries 0 and 1 already have inputs A and B from Create, so the loop starts at 2;
            // four stored values add inputs C and D.
            for ( int i = 2; i < this._values.Count; i++ )
            {
                newNode.CreateInput( this._alphabet[ i ].ToString(), "Bool" );
            }

            return newNode;
        }

        protected override void NodeEnable()
		{
        }


		protected override void NodeGUI()
        {
        }


        private void UpdateInputsCount()
		{
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			if ( output != OUTPUT_RESULT_INDEX ) throw new NotExistingOutputException( this.GetID, output );
			bool result = this.Calculate(canvas);
			return this.CastValue<T>( result );
		}

		private bool Calculate( NodeCanvas canvas )
		{
			for(int i = 0; i < Inputs.Count - 1; i++)
			{
				// Stops at the first false input and returns false without reading the remaining
				// inputs.
				if ( !this.GetInputValue<bool>( Inputs[ i ], this._values[ i ], canvas ) )
				{
					return false;
				}
			}

			return true;
		}
	}
}
