/*
 * Combines two list inputs into a new list that holds every element of the first list in order,
 * followed by each element of the second list that is not already in the result. The union is
 * rebuilt on every request for output 0 and handed back as a List<object> through CastValue. The
 * inputs are only read through Count and the indexer, and the node has no GUI or validation logic.
 */
namespace RG.Lanterix.EventEditor
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.EndGameEditor;
  using RG.Lanterix.NodeEditor;
  using NodeEditorFramework;
  using UnityEngine;

  [Node(useEnum: false, path: "Calculation/List Union Node", supportedSceneTypes: new Type[]
    {
      typeof(Goal),
      typeof(SurvivalEvent),
      typeof(ReportEvent),
      typeof(SystemEvent),
      typeof(NodeFunction),
      typeof(ExpeditionEvent),
      typeof(SystemStatusEvent),
      typeof(EndGameCanvas)
    })]
  public class ListUnionNode : LanterixNode
  {
    public const string ID = "PE_ListUnionNode";
    public override string GetID { get { return ID; } }
    // Title string displayed on the node.
    private const string NODE_NAME = "List Union";

    // Node inputs
    private const string LIST1_INPUT_NAME = "List 1";
    private const int LIST1_INPUT_INDEX = 0;

    private const string LIST2_INPUT_NAME = "List 2";
    private const int LIST2_INPUT_INDEX = 1;

    // Node outputs
    private const string OUTPUT_NAME = "List";
    private const int OUTPUT_INDEX = 0;

    public override Node Create(Vector2 pos)
    {
      // Inputs are registered as List 1 and then List 2, which gives them indices 0 and 1 as the
      // constants expect; swapping these calls would swap the lists GetValue reads.
      var node = CreateInstance<ListUnionNode>();
      node.rect = new Rect(pos.x, pos.y, 150, 100);
      node.name = NODE_NAME;
      node.CreateInput(LIST1_INPUT_NAME, ListConnection.ID);
      node.CreateInput(LIST2_INPUT_NAME, ListConnection.ID);
      node.CreateOutput(OUTPUT_NAME, ListConnection.ID);
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      return Create(this.rect.position + new Vector2(20, 20));
    }

    // --------------------------------------------------------------
    // GUI for NodeGUI specific to an event.
    // --------------------------------------------------------------
    protected override void NodeGUI()
    {
    }

    protected override void OnNodeValidate()
    {
    }

    public override T GetValue<T>(int output, NodeCanvas canvas)
    {
      switch (output)
      {
        case OUTPUT_INDEX:
          var list1 = GetInputValue<IList>(Inputs[LIST1_INPUT_INDEX], canvas);
          var list2 = GetInputValue<IList>(Inputs[LIST2_INPUT_INDEX], canvas);
          var result = new List<object>();
          // The first list is copied without any duplicate check, so repeats inside it survive.
          // For example, list 1 [a, a, b] with list 2 [b, c] gives [a, a, b, c].
          for(int i = 0; i < list1.Count; i++)
          {
            result.Add(list1[i]);
          }
          for(int i =0; i < list2.Count; i++)
          {
            // Contains compares by Equals against the growing result, so an item repeated in list
            // 2 is added only once. Each check scans the whole result, so the work grows roughly
            // with the product of the two list sizes.
            if(!result.Contains(list2[i]))
            {
              result.Add(list2[i]);
            }
          }
          return CastValue<T>(result);

        default:
          // Output 0 is the only output; any other index throws NotExistingOutputException.
          throw new NotExistingOutputException(GetID, output);
      }
    }
  }
}
