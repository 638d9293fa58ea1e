/*
 * Graph node that, when run, reads a day count from its Days To Skip input, asks SchedulerManager
 * to skip that many days, and then runs the node connected to Out.
 */
using NodeEditorFramework;
using RG.Lanterix;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

[Node(false, "Event Nodes/Skip days", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(ExpeditionEvent))]
public class SkipDaysNode : EventNode
{
    public const string ID = "EE_SkipDaysNode";
    public override string GetID { get { return ID; } }

    private const string NODE_NAME = "Skip days";
    private const string INPUT_FLOW_NAME = "In";
    private const string INPUT_DAYS_NAME = "Days To Skip";
    private const string OUTPUT_FLOW_NAME = "Out";

    const int INPUT_FLOW_INDEX = 0;
    const int INPUT_DAYS_INDEX = 1;
    const int OUTPUT_FLOW_INDEX = 0;
    const int MINIMAL_DAYS_TO_SKIP = 2;

    [SerializeField]
    int _daysToSkip = 2;

    public override Node Create(Vector2 pos)
    {
        SkipDaysNode node = CreateInstance<SkipDaysNode>();
        node.rect = new Rect(pos.x, pos.y, 100, 100);

        node.name = NODE_NAME;
        node.CreateMutliInput(INPUT_FLOW_NAME, Conditions.ConnectionType.Flow);
        node.CreateInput(INPUT_DAYS_NAME, Conditions.ConnectionType.Int);
        node.CreateOutput(OUTPUT_FLOW_NAME, Conditions.ConnectionType.Flow);

        return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
        // The copy is offset 20 units from this node's own rect; pos is not used.
        SkipDaysNode node = (SkipDaysNode)Create(rect.position + new Vector2(20, 20));

        node._daysToSkip = _daysToSkip;

        return node;
    }

    protected override void NodeEnable()
    {

    }

    protected override void NodeGUI()
    {
    }

    public override void Execute(NodeCanvas canvas)
    {
        // The count goes to SkipDays as read, with no range check in this node.
        GetInputValue<int>(Inputs[INPUT_DAYS_INDEX], ref _daysToSkip, canvas);
        SchedulerManager.Instance.SkipDays(_daysToSkip);

        // Control moves on only after the days have been skipped.
        Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }
}
