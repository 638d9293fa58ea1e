/*
 * A flow node that, when executed, reads a list and an item from its inputs, calls Remove on that
 * list, keeps the list in _list and then runs the node on its "Out" flow output. The "List with
 * removal" output returns whatever _list holds from the most recent Execute, so it is null until
 * the node has run on the flow path. ToString shows the count of that stored list.
 */
namespace RG.Lanterix.EventEditor
{
  using NodeEditorFramework;
  using NodeEditorFramework.Utilities;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.NodeEditor;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  /// <summary>
  /// Node responsible for removing element from the list.
  /// </summary>
  [Node(false, "Calculation/Remove From List Node", new Type[]
  {
     typeof(SurvivalEvent),
     typeof(ReportEvent),
     typeof(SystemEvent),
     typeof(NodeFunction),
     typeof(SystemStatusEvent),
     typeof(ExpeditionEvent),
     typeof(EndGameEditor.EndGameCanvas)
  })]
  public class RemoveFromListNode : LanterixNode
  {
    // --------------------------------------------------------------
    // Inputs & Outputs properties
    // --------------------------------------------------------------
    private const int FLOW_INPUT_INDEX = 0;
    // Inputs are the flow input at 0, List at 1 and Item at 2; outputs are Out at 0 and List with
    // removal at 1, matching the order of the Create calls.
    private const string FLOW_INPUT_NAME = "Remove from list";
    private const int FLOW_OUTPUT_INDEX = 0;
    private const string FLOW_OUTPUT_NAME = "Out";
    private const string LIST_OUTPUT_NAME = "List with removal";
    private const string LIST_INPUT_NAME = "List";
    private const string ITEM_INPUT_NAME = "Item to remove";
    private const int LIST_INPUT_INDEX = 1;
    private const int LIST_OUTPUT_INDEX = 1;
    private const int ITEM_INPUT_INDEX = 2;

    // -------------------------------------------------------------
    // ID and NODE_TITLE
    // -------------------------------------------------------------
    private const string NODE_NAME = "Remove from list";
    public const string ID = "PE_RemoveFromListListNode";
    public override string GetID
    {
      get
      {
        return ID;
      }
    }

    // -------------------------------------------------------------
    // Node's data
    // -------------------------------------------------------------
    private IList _list;

    // -------------------------------------------------------------
    // Create node instance from Unity Editor
    // -------------------------------------------------------------
    public override Node Create(Vector2 pos)
    {
      // The creation order of the inputs and outputs below fixes the index constants above, so the
      // calls must keep this order.
      var node = CreateInstance<RemoveFromListNode>();
      node.rect = new Rect(pos.x, pos.y, 220, 50);
      node.name = NODE_NAME;
      node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
      node.CreateInput(LIST_INPUT_NAME, ListConnection.ID); // 1
      node.CreateInput(ITEM_INPUT_NAME, ObjectConnection.ID); // 2
      node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");
      node.CreateOutput(LIST_OUTPUT_NAME, ListConnection.ID);
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      // The pos argument is not used, and _list is not carried over, so the copy has no list until
      // it is executed.
      return (RemoveFromListNode)Create(this.rect.position + new Vector2(20, 20));
    }

    // -------------------------------------------------------------
    // Draw node GUI
    // -------------------------------------------------------------
    protected override void NodeGUI()
    {
    }

    // -------------------------------------------------------------
    // When something changes on node UI
    // -------------------------------------------------------------
    protected override void OnNodeValidate()
    {
    }

    // -------------------------------------------------------------
    // When list out is being used it'll return _list
    // -------------------------------------------------------------
    public override T GetValue<T>(int output, NodeCanvas canvas)
    {
      // Only output 1 carries a value. Output 0 is the flow output, so asking for it, or for any
      // other index, throws NodeOutputNotFoundException.
      if (output != LIST_OUTPUT_INDEX)
        throw new NodeOutputNotFoundException(output, ID);

      // Returns null before the first Execute because _list is only assigned there.
      return CastValue<T>(_list);
    }

    // -------------------------------------------------------------
    // Execute node's callback
    // -------------------------------------------------------------
    public override void Execute(NodeCanvas canvas)
    {
      // The flow-output check runs first, before any input is read or the list is changed.
      this.CheckAreAllFlowOutputsConnected();
      this._list = GetInputValue<IList>(this.Inputs[LIST_INPUT_INDEX], canvas);
      var item = GetInputValue<object>(this.Inputs[ITEM_INPUT_INDEX], canvas);
      // For a List<T> behind the IList, Remove takes out only the first element equal to the item
      // and leaves the list unchanged if none matches. For example, [x, y, x] minus x gives [y,
      // x].
      this._list.Remove(item);
      // _list is already updated when the next node runs, so downstream nodes that read output 1
      // see the list after the removal.
      this.Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }

    // -------------------------------------------------------------
    // Text showed on the button's text
    // -------------------------------------------------------------
    public override string ToString()
    {
      // Shows an empty string before the first Execute, and afterwards the number of elements left
      // in the stored list.
      return _list != null ? _list.Count.ToString() : string.Empty;
    }
  }
}
