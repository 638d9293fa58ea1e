/*
 * Converts the integer arriving on its single input into a float on its single output. Create lays
 * out one Int input and one Float output. OnNodeValidate warns when that input has no connection,
 * and GetValue reads the input and converts it on each request.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml.Serialization;
using RG.Lanterix.NodeEditor;


namespace RG.Lanterix.EventEditor
{
	[Node( false, "Calculation/Casting/Int To Float Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(ConditionEvent))]
	public class IntToFloatNode : CalculationNode
	{
		public const string ID = "GE_IntToFloatNode";
		private const string INPUT_VALUE_NAME = "Value";
		private const string OUTPUT_RESULT_NAME = "Result";
		private const string NODE_NAME = "Int To Float";
		private const int INPUT_VALUE_INDEX = 0;


		public IntToFloatNode () { }

        public override string GetID { get { return ID; } }

        public override Node Create(Vector2 pos)
		{
			IntToFloatNode node = CreateInstance<IntToFloatNode>();		
			
			node.rect = new Rect(pos.x, pos.y, 150, 60);
			node.name = NODE_NAME;
			
			node.CreateInput(INPUT_VALUE_NAME, "Int");
			node.CreateOutput(OUTPUT_RESULT_NAME,"Float");
			
			return node;
		}

        /// <summary>
        /// A duplicate is a fresh node placed 20 units right and down of this one; this node holds
        /// no stored value to copy.
        /// </summary>
        public override Node Duplicate( Vector2 pos )
        {
            return this.Create( rect.position + new Vector2( 20, 20 ) );
        }

        protected override void OnNodeValidate()
        {
            if ( !Inputs[ INPUT_VALUE_INDEX ].isConnected )
            {
                this.LogMessage( "Input not connected. Result will be null.", Node.EMessageType.WARNING );
            }
        }

        public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			if ( output != 0 ) throw new NotExistingOutputException( this.GetID, output );
			int value = this.GetInputValue<int>( Inputs[INPUT_VALUE_INDEX], canvas);

			// Convert.ToSingle rounds integers above 16,777,216 to the nearest representable
			// float, so 16,777,217 becomes 16,777,216.
			return this.CastValue<T>( Convert.ToSingle( value ) );
		}
	}




}
