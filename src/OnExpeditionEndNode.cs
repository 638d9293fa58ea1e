/*
 * Entry node that splits an expedition event on its outcome: it has no inputs and two flow
 * outputs, one for a returned character and one for a lost one. Execute acts only when the parent
 * event is an ExpeditionEvent, and it throws unless that event's return has already been
 * evaluated. With any other parent event type, Execute does nothing after the connection check.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Expedition Nodes/On Expedition End Node", new[] {
	typeof(ExpeditionEvent)
})]
public class OnExpeditionEndNode : FlowNode
{
	public new const string ID = "EE_OnExpeditionEndNode";
	public new const string NODE_NAME = "On Expedition End";
    public const string OUTPUT_RETURNED_NAME = "Character Returned";
    public const string OUTPUT_LOST_NAME = "Character Lost";
    // Indices follow the order Create adds the outputs: Character Returned first, Character Lost
    // second.
    public const int OUTPUT_RETURNED_INDEX = 0;
    public const int OUTPUT_LOST_INDEX = 1;

	public OnExpeditionEndNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnExpeditionEndNode node = CreateInstance<OnExpeditionEndNode>();
		
		node.rect = new Rect(pos.x, pos.y, 200, 30);
		node.name = NODE_NAME;

        node.CreateOutput(OUTPUT_RETURNED_NAME, "Flow");
        node.CreateOutput(OUTPUT_LOST_NAME, "Flow");
		
		return node;
	}

	public override Node Duplicate(Vector2 pos)
	{
		return Create(rect.position + new Vector2(20, 20));
	}

	public override void Execute(NodeCanvas canvas)
	{
		CheckAreAllFlowOutputsConnected();

        if (ParentEvent is ExpeditionEvent expeditionEvent)
        {
            // Checked before CharacterReturned is read, so no branch runs until the return has
            // been evaluated.
            if (!expeditionEvent.ReturnEvaluated)
            {
                throw new UnityException("Character Return not evaluated! Evaluate return first using Evaluate Character Return and End Character Return Evaluation nodes.");
            }

            if (expeditionEvent.CharacterReturned)
            {
                Outputs[OUTPUT_RETURNED_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            else
            {
                Outputs[OUTPUT_LOST_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
		}
	}
}
