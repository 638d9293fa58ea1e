/*
 * Flow node that makes a VisualsData display a given VisualId and can also change its click sound
 * and tooltip term. Execute refreshes all four settings from inputs 1 to 4 and writes the id into
 * RuntimeData.VisualToDisplay. It then overwrites the sound event name and tooltip term on
 * StaticData only when the slot exists and a non-empty value was given, and finally passes flow
 * on. HideVisualNode undoes the display part by clearing VisualToDisplay, and IsVisualShownNode
 * reads it back.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using FMODUnity;
using I2.Loc;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that shows visual.
    /// </summary>
    [Node(false, "Utility Nodes/Show Visual Node", new[]
    {
      typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),  typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(GoalEditor.Goal)
    })]
    public class ShowVisualNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_showVisualNode";
        public override string GetID { get { return ID; } }

        #endregion
        #region Serialized private fields

        // The target whose display is changed. It must be non-null after the input pull, or
        // Execute throws NullReferenceException.
        [SerializeField] 
        private VisualsData _visualsData = null;
        // The id written as the visual to display. A null id leaves the VisualsData showing
        // nothing, the same state HideVisualNode produces.
        [SerializeField] 
        private VisualId _visualId = null;

        // EventRef comes from FMOD's Unity integration and marks this string as an FMOD event
        // reference in the inspector.
        [EventRef]
        [SerializeField]
        private string _soundEvent = null;

        // I2 Localization term for the tooltip; it is applied only when non-empty.
        [SerializeField]
        private LocalizedString _term;

        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Show visual";

        private const string FLOW_OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string VISUALDATA_INPUT_NAME = "Visual Data";
        private const string VISUALID_INPUT_NAME = "Visual Id to display";

        private const string SOUND_EVENT_INPUT_NAME = "Sound event to play on click";
        private const string TERM_INPUT_NAME = "Term to display in tooltip";
        #endregion

        #region Private const fields

        /// <summary>
        /// Input that executes node
        /// </summary>
        private const int FLOW_INPUT_INDEX = 0;

        private const int FLOW_OUTPUT_INDEX = 0;
        private const int VISUALDATA_INPUT_INDEX = 1;

        private const int VISUAL_ID_INPUT_INDEX = 2;

        private const int SOUND_EVENT_INPUT_INDEX = 3;
        private const int TERM_INPUT_INDEX = 4;
        #endregion

        public override Node Create(Vector2 pos)
        {
            ShowVisualNode node = CreateInstance<ShowVisualNode>();

            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_250, Constants.NODE_SIZE_40);
            node.name = NODE_NAME;
            // Creation order sets the input indices: flow 0, VisualsData 1, VisualId 2, sound 3,
            // term 4.
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(VISUALDATA_INPUT_NAME, "VisualsData");
            node.CreateInput(VISUALID_INPUT_NAME, "VisualId");
            node.CreateInput(SOUND_EVENT_INPUT_NAME, "String");
            node.CreateInput(TERM_INPUT_NAME, "LocalizedString");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // All four settings carry over to the copy, placed 20 units right and down.
            ShowVisualNode node = (ShowVisualNode) Create(rect.position + new Vector2(20f, 20f));
            node._visualsData = this._visualsData;
            node._visualId = _visualId;
            node._soundEvent = _soundEvent;
            node._term = _term;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Each pull writes into the serialized field, so after this block the four fields hold
            // the values actually used in this run.
            this.GetInputValue(Inputs[VISUALDATA_INPUT_INDEX], ref _visualsData, canvas);

            this.GetInputValue(Inputs[VISUAL_ID_INPUT_INDEX], ref _visualId, canvas);

            this.GetInputValue(Inputs[SOUND_EVENT_INPUT_INDEX], ref _soundEvent, canvas);
            
            this.GetInputValue(Inputs[TERM_INPUT_INDEX], ref _term, canvas);
            
            // The display is set unconditionally, even when the sound or term updates below are
            // skipped.
            _visualsData.RuntimeData.VisualToDisplay = this._visualId;

            // A null or empty sound name keeps the slot's current event, and a missing SoundSlot
            // skips the update entirely.
            if(_visualsData.StaticData.SoundSlot != null && !string.IsNullOrEmpty(_soundEvent))
                _visualsData.StaticData.SoundSlot.SoundEventName = _soundEvent;
            
            // The && chain short-circuits left to right, so _term is converted to string and
            // checked for null before IsNullOrEmpty is called on it.
            if(_visualsData.StaticData.TooltipTerm != null && (string)_term != null && !_term.IsNullOrEmpty())
                _visualsData.StaticData.TooltipTerm.Term = _term;
            
            // Runs after the state changes and before flow continues.
            CheckAreAllFlowOutputsConnected();
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
