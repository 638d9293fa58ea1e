/*
 * Implements a flow node that lowers a ship system's level by one step and then passes control on.
 * Execute takes the system from the "Ship System" input and downgrades it only when its level is
 * above 1. It then runs the node linked to the single "Out" flow output. Create builds the ports
 * in the order that the index constants assume.
 */
using RG.Lanterix.Survival;
using RG.Lanterix.EventEditor;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;

[Node(
    false,
    "Ship System Nodes/Downgrade System Node",
    new[]{
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent)
    })]
public class DowngradeSystemNode : ResourceNode
{
    public const string ID = "EE_DowngradeSystemNode";

    [SerializeField]
    private ShipSystem _shipSystem;

    private const string INPUT_IN_NAME = "In";
    private const string INPUT_SYSTEM_NAME = "Ship System";

    private const string OUTPUT_OUT_NAME = "Out";

    private const int INPUT_IN_INDEX = 0;
    private const int INPUT_SYSTEM_INDEX = 1;
    private const int OUTPUT_OUT_INDEX = 0;

    private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";

    private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any ship system!";

    private const string NODE_NAME = "Downgrade system";

    public override string GetID => ID;

    public override Node Create(Vector2 pos)
    {
        DowngradeSystemNode node = ScriptableObject.CreateInstance<DowngradeSystemNode>();
        node.name = NODE_NAME;
        node.rect = new Rect(pos.x, pos.y, 180, 130);

        // Ports are created in index order, so the flow input becomes Inputs[0] and the system
        // input Inputs[1], matching INPUT_IN_INDEX and INPUT_SYSTEM_INDEX.
        node.CreateMutliInput(INPUT_IN_NAME, "Flow");
        node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");

        node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

        return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
        // The pos argument is not used. The copy is placed 20 units right and down of this node,
        // and only the chosen system is carried over.
        DowngradeSystemNode node = (DowngradeSystemNode)Create(rect.position + new Vector2(20, 20));
        node._shipSystem = _shipSystem;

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
        GetInputValue(Inputs[INPUT_SYSTEM_INDEX], ref _shipSystem, canvas);

        // Level 1 is the floor: a system at level 3 is downgraded, one at level 1 is left as it
        // is, and flow continues in both cases.
        if(_shipSystem.SystemLevel > 1)
        {
            _shipSystem.Downgrade();
        }

        CheckAreAllFlowOutputsConnected();

        Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }
}
