/*
 * Flow node that sets a ship system's level and continues the flow. Execute reads the system and
 * the requested level from their inputs into serialized fields by ref. It clamps the level between
 * 1 and the system's MaxLevel(), assigns it to SystemLevel, then runs the node connected to Out.
 * Duplicate copies both the system and the level.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

[System.Serializable]
[Node(false, "Ship System Nodes/Set System Level Node", new Type[]
{
    typeof(SurvivalEvent),
    typeof(ReportEvent), 
    typeof(SystemEvent), 
    typeof(NodeFunction), 
    typeof(SystemStatusEvent), 
    typeof(ExpeditionEvent)
})]
public class SetSystemLevelNode : ResourceNode
{
    public const string ID = "EE_SetSystemLevelNode";

    private const string INPUT_IN_NAME = "In";
    private const string INPUT_SYSTEM_NAME = "Ship System";
    private const string INPUT_SYSTEM_LEVEL_NAME = "Level";
    private const string OUTPUT_OUT_NAME = "Out";

    // The indices mirror Create: flow In 0, Ship System 1, Level 2, and the single Out output 0.
    private const int INPUT_IN_INDEX = 0;
    private const int INPUT_SYSTEM_INDEX = 1;
    private const int INPUT_SYSTEM_LEVEL_INDEX = 2;
    private const int OUTPUT_OUT_INDEX = 0;

    private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";
    private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any ship system!";
    private const string NODE_NAME = "Set system level";

    // The lowest level the node ever assigns. It is also the serialized default for _level.
    private const int MINIMAL_SYSTEM_LEVEL = 1;

    [SerializeField]
    private RG.Lanterix.Survival.ShipSystem _shipSystem;

    [SerializeField]
    private int _level = MINIMAL_SYSTEM_LEVEL;

    public override string GetID
    {
        get { return ID; }
    }

    public override Node Create(Vector2 pos)
    {
        SetSystemLevelNode node =
            ScriptableObject.CreateInstance<SetSystemLevelNode>();

        node.name = NODE_NAME;

        node.rect = new Rect(pos.x, pos.y, 180, 130);
        // A multi input, so several flow paths can lead into this node.
        node.CreateMutliInput(INPUT_IN_NAME,
            EventEditorData.ACTIONS_ID);
        node.CreateInput(INPUT_SYSTEM_NAME,
          EventEditorData.SHIP_SYSTEM_ID);
        node.CreateInput(INPUT_SYSTEM_LEVEL_NAME, 
            EventEditorData.INT_VALUE_ID);
        node.CreateOutput(OUTPUT_OUT_NAME,
            EventEditorData.ACTIONS_ID);

        return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
        SetSystemLevelNode node = (SetSystemLevelNode)Create(rect.position + new Vector2(20, 20));
        node._shipSystem = _shipSystem;
        node._level = _level;

        return node;
    }

    protected override void NodeEnable() { }
    protected override void NodeGUI() { }
    protected override void OnNodeValidate() { }

    public override void Execute(NodeCanvas canvas)
    {
        this.GetInputValue(Inputs[INPUT_SYSTEM_INDEX],
            ref _shipSystem, canvas);
        // Read after the system. Both fields are passed by ref and keep whatever the reads leave
        // in them.
        this.GetInputValue(Inputs[INPUT_SYSTEM_LEVEL_INDEX],
            ref _level, canvas);

        // With MaxLevel() 3, a level of 0 becomes 1, 5 becomes 3, and 2 stays 2. MaxLevel() is
        // taken from the system that was just read.
        _shipSystem.SystemLevel = Mathf.Clamp(_level, MINIMAL_SYSTEM_LEVEL,
            _shipSystem.MaxLevel());
  
        // Runs after the level is assigned, so the next node sees the new SystemLevel.
        CheckAreAllFlowOutputsConnected();

        Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<RG.Lanterix.NodeEditor.LanterixNode>()
    .ExecuteWithErrorHandling(canvas);
    }
}
