/*
 * Compares two values of one selectable kind and offers the outcome as a single Bool output. _type
 * picks which pair of serialized fields is used; GetValue pulls both connected inputs into that
 * pair and compares them, so the fields end up holding the most recently evaluated values. Create
 * sets up an Int-typed layout with Int as the current kind. Duplicate builds on Create and then
 * copies every field across.
 */
using System;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;


namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Registers the node under this menu path and limits it to the listed canvas types.
    /// </summary>
    [Node( false, "Condition Nodes/Equal Node",
		typeof(SurvivalEvent),
		typeof(ReportEvent),
		typeof(SystemEvent),
		typeof(NodeFunction),
		typeof(SystemStatusEvent),
		typeof(ExpeditionEvent),
		typeof(EndGameEditor.EndGameCanvas),
		typeof(GoalEditor.Goal),
		typeof(ConditionEvent))]
	public class EqualNode : ConditionNode
	{
		public const string ID = "PE_EqualNode";



		#region Values

		/// <summary>
		/// Each supported kind has its own pair of fields, slot 1 for the first input and slot 2
		/// for the second; only the pair matching _type is read or written during evaluation.
		/// </summary>
		[SerializeField]
    		private bool _boolValue1=false;
    		[SerializeField]
    		private bool _boolValue2=false;
    
    		[SerializeField]
    		private int _intValue1=0;
    		[SerializeField]
    		private int _intValue2=0;
    
    		[SerializeField]
    		private string _stringValue1;
    		[SerializeField]
    		private string _stringValue2;
    
    		[SerializeField]
    		private float _floatValue1=0.0f;
    		[SerializeField]
    		private float _floatValue2=0.0f;
    
    		[SerializeField]
    		private CharacterStatus _statusValue1;
    		[SerializeField]
    		private CharacterStatus _statusValue2;
    
    		[SerializeField]
    		private Character _characterValue1;
    		[SerializeField]
    		private Character _characterValue2;

		[SerializeField]
		private IItem _itemValue1;
		[SerializeField]
		private IItem _itemValue2;

		/// <summary>
		/// _type selects the comparison in GetValue; _lastType holds the kind seen previously, and
		/// Create and Duplicate keep the two in step.
		/// </summary>
		[SerializeField]
		private EValueType _type;
		[SerializeField]
		private bool _created = false;

		[SerializeField]
		private EValueType _lastType;
		/// <summary>
		/// Not serialized, so it reads false again whenever the node is reloaded; Duplicate raises
		/// it only on the fresh copy, after Create has lowered it.
		/// </summary>
		[NonSerialized]
		private bool _isBeingDuplicated = false;

		private const string FIRST_NODE_INPUT_NAME = "Value 1";
		private const string SECOND_NODE_INPUT_NAME = "Value 2";
		private const string OUTPUT_NAME = "Output";
		/// <summary>
		/// Indices follow creation order in Create: one output at 0, the first input at 0 and the
		/// second input at 1.
		/// </summary>
		private const int OUTPUT_INDEX = 0;
		private const int INPUT_FIRST_INDEX = 0;
		private const int INPUT_SECOND_INDEX = 1;

		#endregion


		public EqualNode() {}

        public override string GetID { get{ return ID; } }

        public override Node Create( Vector2 pos )
		{
			var node = CreateInstance<EqualNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 130);
            node.name = "Equal";
			node._type = EValueType.INT;
			node._lastType = EValueType.INT;

			node.CreateOutput(OUTPUT_NAME,"Bool");

			node.CreateInput(FIRST_NODE_INPUT_NAME, "Int");
			node.CreateInput(SECOND_NODE_INPUT_NAME, "Int");
			node._isBeingDuplicated = false;

			return node;
		}

        public override Node Duplicate( Vector2 pos )
        {
            // The copy is placed 20 units right and down from this node's own rect. Every value
            // field, the kind and the bookkeeping flags are then copied over the defaults Create
            // set.
            EqualNode newNode = (EqualNode)this.Create( this.rect.position + new Vector2( 20, 20 ) );
            newNode._isBeingDuplicated = true;
            newNode._boolValue1 = this._boolValue1;
            newNode._boolValue2 = this._boolValue2;
            newNode._floatValue1 = this._floatValue1;
            newNode._floatValue2 = this._floatValue2;
            newNode._statusValue1 = this._statusValue1;
            newNode._statusValue2 = this._statusValue2;
            newNode._stringValue1 = this._stringValue1;
            newNode._stringValue2 = this._stringValue2;
            newNode._intValue1 = this._intValue1;
            newNode._intValue2 = this._intValue2;
            newNode._type = this._type;
            newNode._characterValue1 = this._characterValue1;
            newNode._characterValue2 = this._characterValue2;
            newNode._itemValue1 = this._itemValue1;
            newNode._itemValue2 = this._itemValue2;
            newNode._created = this._created;
            newNode._lastType = this._lastType;

            return newNode;
        }

        protected override void NodeGUI()
		{
		}
	
        #region EventLogic


        /// <summary>
        /// Only output 0 exists; any other index throws. Each case passes its pair of fields by ref
        /// so the input reads can write straight into them, then compares the pair.
        /// </summary>
        public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			if ( output != OUTPUT_INDEX ) throw new NotExistingOutputException( this.GetID, output );

			bool result = false;
			switch (_type) 
			{
				case EValueType.INT:				
					this.GetInputValue<int>( Inputs[ INPUT_FIRST_INDEX ], ref this._intValue1, canvas );
					this.GetInputValue<int>( Inputs[ INPUT_SECOND_INDEX ], ref this._intValue2, canvas );
					result = this._intValue1 == this._intValue2;
					break;
				case EValueType.FLOAT:
					this.GetInputValue<float>( Inputs[ INPUT_FIRST_INDEX ], ref this._floatValue1, canvas );
					this.GetInputValue<float>( Inputs[ INPUT_SECOND_INDEX ], ref this._floatValue2, canvas );
					// float.Equals is an exact comparison, so 0.1f + 0.2f against 0.3f gives
					// false; unlike ==, it treats NaN as equal to NaN.
					result = this._floatValue1.Equals(this._floatValue2);
					break;
				case EValueType.STRING:
					this.GetInputValue<string>( Inputs[ INPUT_FIRST_INDEX ], ref this._stringValue1, canvas );
					this.GetInputValue<string>( Inputs[ INPUT_SECOND_INDEX ], ref this._stringValue2, canvas );
					result = this._stringValue1.Equals(this._stringValue2);
					break;
				case EValueType.BOOL:
					this.GetInputValue<bool>( Inputs[ INPUT_FIRST_INDEX ], ref this._boolValue1, canvas );
					this.GetInputValue<bool>( Inputs[ INPUT_SECOND_INDEX ], ref this._boolValue2, canvas );
					result = this._boolValue1==this._boolValue2;
					break;
				case EValueType.CHARACTER:
					this.GetInputValue<Character>( Inputs[ INPUT_FIRST_INDEX ], ref this._characterValue1, canvas );
					this.GetInputValue<Character>( Inputs[ INPUT_SECOND_INDEX ], ref this._characterValue2, canvas );
					// Characters count as equal when their IDs match, not when they are the same
					// object; items below compare the ItemId of their static data, and statuses
					// compare their Id.
					result = this._characterValue1.ID == this._characterValue2.ID;
					break;
				case EValueType.ITEM:
					this.GetInputValue<IItem>( Inputs[ INPUT_FIRST_INDEX ], ref this._itemValue1, canvas );
					this.GetInputValue<IItem>( Inputs[ INPUT_SECOND_INDEX ], ref this._itemValue2, canvas );
					result = this._itemValue1.BaseStaticData.ItemId == this._itemValue2.BaseStaticData.ItemId;
					break;
				case EValueType.STATUS:
					this.GetInputValue<CharacterStatus>( Inputs[ INPUT_FIRST_INDEX ], ref this._statusValue1, canvas );
					this.GetInputValue<CharacterStatus>( Inputs[ INPUT_SECOND_INDEX ], ref this._statusValue2, canvas );
					result = this._statusValue1.Id == this._statusValue2.Id;
					break;
			}
			// The bool goes through CastValue to whatever type the caller asked for; if _type
			// matches no case, the result stays false.
			return this.CastValue<T>( result );
		}
        #endregion
	}
}
