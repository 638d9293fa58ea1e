/*
 * Tests whether the first of two int or float values is strictly greater than the second and
 * offers the answer on a Bool output. _type picks the int pair or the float pair. Calculate reads
 * both inputs into that pair by ref and compares them, so the fields keep the latest evaluated
 * values. Create lays out the output followed by Int inputs A and B. Duplicate copies the stored
 * values and flags, adds the output and marks the copy as being duplicated.
 */
using System;
using System.Xml.Serialization;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;


namespace RG.Lanterix.NodeEditor
{
	[Node( false, "Condition Nodes/Greater Node", new []{typeof(GoalEditor.Goal), typeof(EventEditor.SurvivalEvent), 
		typeof(EventEditor.ReportEvent), 
		typeof(EventEditor.SystemEvent), 
		typeof(EventEditor.NodeFunction), 
		typeof(SystemStatusEvent), 
		typeof(EventEditor.ExpeditionEvent), 
		typeof(EndGameEditor.EndGameCanvas), 
		typeof(EventEditor.ConditionEvent)} )]
	public class GreaterNode : ConditionNode
	{
		public const string ID = "PE_GreaterNode";


		#region Values

		[SerializeField]
		private int _firstValueInt = 0;

		[SerializeField]
		private int _secondValueInt = 0;

		[SerializeField]
		private float _firstValueFloat=0.0f;

		[SerializeField]
		private float _secondValueFloat=0.0f;

		[SerializeField]
		private EventEditor.EValueType _type;

		[SerializeField]
		private EventEditor.EValueType _lastType;

		[SerializeField]
		private bool _created = false;

		// Not serialized, so it reads false after any reload; ShouldCreateInputs clears it after
		// acting on it once.
		[NonSerialized]
		private bool _isBeingDuplicated = false;

        // Input indices follow the order in which Create adds A and B; output 0 is the only
        // output.
        private const int INPUT_A_INDEX = 0;
		private const int INPUT_B_INDEX = 1;
		private const int OUTPUT_RESULT_INDEX = 0;
		private const string INPUT_A_NAME = "A";
		private const string INPUT_B_NAME = "B";
		private const string RESULT_OUTPUT_NAME = "Result";
		private const string NODE_NAME = "Greater";
		private string _typeConnection = string.Empty;

		#endregion


		public GreaterNode() {}

        public override string GetID { get{ return ID; } }

        public override Node Create( Vector2 pos )
		{
			var node = CreateInstance<GreaterNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 85);
            node.name = NODE_NAME;

			node.CreateOutput(RESULT_OUTPUT_NAME, "Bool");
			node.CreateInput(INPUT_A_NAME, "Int");
			node.CreateInput(INPUT_B_NAME, "Int");
			node._type = EventEditor.EValueType.INT;
			node._lastType = EventEditor.EValueType.INT;
			node._isBeingDuplicated=false;
			return node;
		}

		public override Node Duplicate( Vector2 pos )
        {
			var node = CreateInstance<GreaterNode>();
			// The copy is placed at pos with the default size; _typeConnection is not copied.
			node.rect = new Rect(pos.x, pos.y, 150, 85);
            node.name = NODE_NAME;

			node._firstValueInt = this._firstValueInt;
			node._secondValueInt = this._secondValueInt;
			node._firstValueFloat = this._firstValueFloat;
			node._secondValueFloat = this._secondValueFloat;
			node._type = this._type;
			node._lastType = this._lastType;
			node._created = this._created;
			node._isBeingDuplicated=true;

			node.CreateOutput(RESULT_OUTPUT_NAME, "Bool");

			node.NodeEnable();
			return node;
		}

		// Returns true when the kind has changed or a duplicate is pending, and clears _created in
		// both cases. Each trigger is consumed, by syncing _lastType or by lowering the duplicate
		// flag, so an immediate second call returns false.
		private bool ShouldCreateInputs()
		{
			if (this._lastType != this._type) {
				this._created = false;
				this._lastType = this._type;
				
				return true;
			}
			
			if (_isBeingDuplicated) {
				this._created = false;
				this._isBeingDuplicated=false;
				
				return true;
			}

			return false;			
		}
	
		// Keeps only the first nodeKnobs entry; Create and Duplicate both add the Result output
		// before any input. Inputs is emptied only after every input connection has been broken.
		private void RemoveConnections(){
			for (int i = 0; i < this.Inputs.Count; i++) 
            {
				this.Inputs[i].RemoveConnection();
			}

            this.nodeKnobs.RemoveRange( 1, this.nodeKnobs.Count - 1 );

            this.Inputs.Clear();
		}

        private void CreateInputs()
		{

        }

		protected override void NodeEnable()
        {

        }

		protected override void NodeGUI()
		{

		}


		public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			if ( output != OUTPUT_RESULT_INDEX ) throw new NotExistingOutputException( this.GetID, output );
			bool result = this.Calculate(canvas);
			return this.CastValue<T>( result );
		}

		// If _type is neither Int nor Float, no case runs and the result stays false. Equal values
		// also give false: 5 against 5 is not greater.
		private bool Calculate( NodeCanvas canvas )
		{
			var result = false;
			switch (this._type) 
			{				
				case EventEditor.EValueType.INT:
    				this.GetInputValue<int>( Inputs[ INPUT_A_INDEX ],  ref this._firstValueInt, canvas);
    				this.GetInputValue<int>( Inputs[ INPUT_B_INDEX ], ref this._secondValueInt, canvas);
					result=_firstValueInt > _secondValueInt;
					break;

				case EventEditor.EValueType.FLOAT:
					this.GetInputValue<float>( Inputs[ INPUT_A_INDEX ], ref this._firstValueFloat, canvas);
					this.GetInputValue<float>( Inputs[ INPUT_B_INDEX ], ref this._secondValueFloat, canvas);
					result=_firstValueFloat > _secondValueFloat;
					break;
			}

			return result;
		}
	}
}
