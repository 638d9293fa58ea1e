/*
 * Entry node for SystemStatusEvent graphs that branches on the character held in the event's
 * StatusCharacter parameter. Its editor validation logs an error when the canvas being edited has
 * no such parameter, and Execute throws when the parameter holds no character. Otherwise it runs
 * the node behind On Expedition if that character is on an expedition, and the node behind Normal
 * if not.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

[Node(false, "Flow Nodes/On Status Node", new[] {
	typeof(SystemStatusEvent)
})]
public class OnStatusNode : FlowNode
{
	public new const string ID = "EE_OnStatusNode";
	public new const string NODE_NAME = "On Status";
	public const string ON_EXPEDITION_OUTPUT_NAME = "On Expedition";
	public const string NORMAL_OUTPUT_NAME = "Normal";
	public const int ON_EXPEDITION_OUTPUT_INDEX = 0;
	public const int NORMAL_OUTPUT_INDEX = 1;

	public OnStatusNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnStatusNode node = CreateInstance<OnStatusNode>();

		node.rect = new Rect(pos.x, pos.y, 150, 30);
		node.name = NODE_NAME;

		node.CreateOutput(ON_EXPEDITION_OUTPUT_NAME, "Flow");
		node.CreateOutput(NORMAL_OUTPUT_NAME, "Flow");

		return node;
	}

	public override Node Duplicate(Vector2 pos)
	{
		return Create(rect.position + new Vector2(20, 20));
	}

	protected override void OnNodeValidate()
	{
		// Checks the canvas open in the editor, not ParentEvent; a canvas that is not a
		// LanterixEvent is not checked.
		if (NodeEditorFramework.NodeEditor.curNodeCanvas is LanterixEvent lanterixEvent)
		{
			if (!lanterixEvent.ContainsParameter("StatusCharacter"))
			{
				LogMessage(
					"There is no parameter \"StatusCharacter\" in this event. This is required for this event to work propely.",
					EMessageType.ERROR);
			}
		}
	}

	public override void Execute(NodeCanvas canvas)
	{
		CheckAreAllFlowOutputsConnected();

		// Same parameter name that OnNodeValidate checks, so renaming one without the other loses
		// the warning.
		Character character =
			ParentEvent.GetCharacterParameterByName("StatusCharacter");

		if (character == null)
		{
			throw new UnityException(
				"This Status Event parameter: StatusCharacter is empty.");
		}

		if (character.RuntimeData.IsOnExpedition())
		{
			Outputs[ON_EXPEDITION_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}
		else
		{
			Outputs[NORMAL_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}
	}
}
