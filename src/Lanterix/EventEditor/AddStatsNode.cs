/*
 * Flow node that appends a string value to one of three global stat lists and then continues along
 * its flow output. The list name is picked from _options by _key, and the value comes from the
 * string input, read into _value at execution time. Execute hands both to
 * StatsManager.Instance.AddGlobalDataToList before running the connected next node.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.Common;
    using RG.Lanterix.GoalEditor;
    using RG.Lanterix.NodeEditor;

    using UnityEngine;

    [Node(false, "Global Stats/Add Stat Node", 
        new Type[]
        {
            typeof(Goal),
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(ExpeditionEvent),
            typeof(SystemStatusEvent),
            typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        })]
    public class AddStatsNode : EventNode
    {
        public const string ID = "GE_AddStatsNode";
        public const string NODE_NAME = "Add stat (List)";

        private const int INPUT_FLOW_INDEX = 0;
        // Index 1 addresses the "Value" string input, which Create adds second.
        private const int INPUT_STAT_NAME_INDEX = 1;
        private const int OUTPUT_FLOW_INDEX = 0;

        private const string INPUT_FLOW_NAME = "In";
        private const string OUTPUT_FLOW_NAME = "Out";
        private const string INPUT_STAT_VALUE = "Value";
        
        // Index into _options that selects the target list, so it must be 0, 1 or 2; for example,
        // 1 selects the list named Planet2Endings.
        [SerializeField]
        private int _key;

        [SerializeField]
        private string _value;

        private readonly GUIContent[] _options = new GUIContent[] { new GUIContent("Planet1Endings"), new GUIContent("Planet2Endings"), new GUIContent("Planet3Endings") };

        // Pairs each entry of _options with its position, 0 to 2.
        private readonly int[] _optionsIndex = new int[] { 0, 1, 2 };

        public override string GetID => ID;

        public override Node Create(UnityEngine.Vector2 pos)
        {
            AddStatsNode node = CreateInstance<AddStatsNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 200);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_FLOW_NAME, "Flow");
            node.CreateInput(INPUT_STAT_VALUE, "String");
            node.CreateOutput(OUTPUT_FLOW_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset from the pos argument, whereas the other nodes here offset from
            // their own rect position.
            AddStatsNode node = (AddStatsNode)Create(pos + new UnityEngine.Vector2(20, 20));
            node._key = this._key;
            node._value = this._value;

            return node;
        }

        protected override void NodeEnable()
        {
        }
        
        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_STAT_NAME_INDEX], ref _value, canvas);

            // The list name is the text of the chosen GUIContent, so the entries in _options are
            // the actual list names used by the stats manager.
            StatsManager.Instance.AddGlobalDataToList(_options[_key].text, _value);
            Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
