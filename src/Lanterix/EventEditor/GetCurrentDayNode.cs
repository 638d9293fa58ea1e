/*
 * Exposes a value-only graph node with no inputs and one "Int" output that reads
 * EndOfDayManager.Instance.AcutalDay each time a connected node asks for it. Nothing is cached on
 * the node, so every request returns the manager's value at that moment, and the node has no GUI
 * of its own.
 */
namespace RG.Lanterix.EventEditor
{
  using System;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.NodeEditor;
  using RG.Lanterix.Survival;
  using RG.Lanterix.EndGameEditor;
  using NodeEditorFramework;
  using UnityEngine;
  /// <summary>
  /// Node that is responsible for getting value of current day from EndOfDayManager.
  /// </summary>
  [Node(useEnum: false, path: "Utility Nodes/Get Current Day Node", supportedSceneTypes: new Type[]
    {
      typeof(Goal),
      typeof(SurvivalEvent),
      typeof(ReportEvent),
      typeof(SystemEvent),
      typeof(NodeFunction),
      typeof(ExpeditionEvent),
      typeof(SystemStatusEvent),
      typeof(EndGameCanvas),
      typeof(ConditionEvent)
    })]
  public class GetCurrentDayNode : FlowNode
  {
    public const string ID = "GE_GetCurrentDayNode";
    public override string GetID { get { return ID; } }
    private const string NODE_NAME = "Get Current Day";
    private const string OUTPUT_DAY_NAME = "Current Day";
    private const int OUTPUT_DAY_INDEX = 0;

    public override Node Create(Vector2 pos)
    {
      // The node gets a single output at index 0, which is the only index GetValue accepts.
      GetCurrentDayNode node = CreateInstance<GetCurrentDayNode>();
      node.rect = new Rect(pos.x, pos.y, 150, 100);
      node.name = NODE_NAME;
      node.CreateOutput(OUTPUT_DAY_NAME, "Int");
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      // The pos argument is not used; the copy is placed 20 units right and down from this node,
      // and there is no per-node data to copy.
      return Create(this.rect.position + new Vector2(20, 20));
    }

    protected override void NodeGUI()
    {
    }

    public override T GetValue<T>(int output, NodeCanvas canvas)
    {
      // Index 0 is the only output, so any other index throws NotExistingOutputException carrying
      // this node's ID.
      if (output != 0)
      {
        throw new NotExistingOutputException(GetID, output);
      }
      // CastValue converts the manager's day value to whatever type the requesting node asked for.
      return CastValue<T>(EndOfDayManager.Instance.AcutalDay);
    }
  }
}
