/*
 * A value node that reads its Object input and returns the string from that object's ToString
 * through its single output, working it out again on every request. The output uses "String" as
 * both its label and its connection type.
 */
namespace RG.Lanterix.NodeEditor
{
  using System;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.EventEditor;
  using RG.Lanterix.EndGameEditor;
  using NodeEditorFramework;
  using UnityEngine;
  /// <summary>
  /// Node that converts its input object to a string.
  /// </summary>
  [Node(useEnum: false, path: "Utility Nodes/To String Node", supportedSceneTypes: new Type[]
    {
      typeof(Goal),
      typeof(SurvivalEvent),
      typeof(ReportEvent),
      typeof(SystemEvent),
      typeof(NodeFunction),
      typeof(SystemStatusEvent),
      typeof(ExpeditionEvent),
      typeof(EndGameCanvas),
    })]
  public class ToStringNode : EventNode
  {
    public const string ID = "PE_ToStringNode";
    public override string GetID { get { return ID; } }
    private const int INPUT_OBJECT_INDEX = 0;
    // Input and output are each the only one of their kind, so both sit at index 0.
    private const int OUTPUT_CHARACTER_INDEX = 0;

    private const string INPUT_OBJECT_NAME = "Object";
    private const string OUTPUT_STRING_NAME = "String";
    private const string NODE_NAME = "To String";


    public override Node Create(Vector2 pos)
    {
      ToStringNode node = CreateInstance<ToStringNode>();
      node.rect = new Rect(pos.x, pos.y, 250, 150);
      node.name = NODE_NAME;
      node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
      // The same constant serves as the output label and as its connection type, so renaming the
      // label would also change the type.
      node.CreateOutput(OUTPUT_STRING_NAME, OUTPUT_STRING_NAME);
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      return Create(this.rect.position + new Vector2(20, 20));
    }

    protected override void NodeGUI()
    {
    }

    protected override void OnNodeValidate()
    {
    }

    public override T GetValue<T>(int output, NodeCanvas canvas)
    {
      // Only output 0 exists; any other index throws NotExistingOutputException.
      if (output != 0)
      {
        throw new NotExistingOutputException(GetID, output);
      }
      object obj = GetInputValue<object>(this.Inputs[INPUT_OBJECT_INDEX], canvas);
      // The text comes from the runtime type's ToString, so a type without an override gives its
      // type name.
      return CastValue<T>(obj.ToString());
    }

  }
}
