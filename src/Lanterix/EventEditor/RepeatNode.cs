/*
 * A flow node that runs the node on its "Loop" output a set number of times and then runs the node
 * on its "Out" output once. The count is read from the "Repeats Amount" input into the serialized
 * _repeatsCounter (default 2) by reference. It is then clamped to at least 1 and written back, so
 * the loop body always runs at least once and the clamped value stays on the node for later runs
 * and for Duplicate.
 */
namespace RG.Lanterix.EventEditor
{
  using NodeEditorFramework;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.NodeEditor;
  using System;
  using UnityEngine;

  /// <summary>
  /// Node responsible for executing its loop output a given number of times.
  /// </summary>
  [Node(false, "Flow Nodes/Repeat Node", new Type[]
  {
    typeof(Goal),
    typeof(SurvivalEvent),
    typeof(ReportEvent),
    typeof(SystemEvent),
    typeof(NodeFunction),
    typeof(SystemStatusEvent),
    typeof(ExpeditionEvent),
    typeof(EndGameEditor.EndGameCanvas),
    typeof(ConditionEvent),
    typeof(ConditionNode)
  })]
  public class RepeatNode : FlowNode
  {
    public const string ID = "EE_RepeatNode";
    public override string GetID
    {
      get { return ID; }
    }

    private const string NODE_NAME = "Repeat";

    // -------------------------------------------------------------
    // Inputs and Outputs
    // -------------------------------------------------------------
    private const string INPUT_IN_NAME = "In";
    private const string INPUT_REPEATS_AMOUNT_NAME = "Repeats Amount";
    private const string OUTPUT_LOOP_NAME = "Loop";
    private const string OUTPUT_OUT_NAME = "Out";

    private const int INPUT_IN_INDEX = 0;
    private const int INPUT_REPEAT_TIME_INDEX = 1;
    private const int OUTPUT_LOOP_INDEX = 0;
    private const int OUTPUT_OUT_INDEX = 1;

    [SerializeField]
    private int _repeatsCounter = 2;
    // This is the lower bound for the clamp, so a count of 0 or less becomes 1.
    private const int MINIMAL_REPEAT_VALUE = 1;

    // -------------------------------------------------------------
    // Create node instance from Unity Editor
    // -------------------------------------------------------------
    public override Node Create(Vector2 pos)
    {
      // The input order (In 0, Repeats Amount 1) and output order (Loop 0, Out 1) set the index
      // constants used by Execute.
      var node = CreateInstance<RepeatNode>();
      node.name = NODE_NAME;
      node.rect = new Rect(pos.x, pos.y, 150, 75);
      node.CreateMutliInput(INPUT_IN_NAME, "Flow");
      node.CreateInput(INPUT_REPEATS_AMOUNT_NAME, "Int");
      node.CreateOutput(OUTPUT_LOOP_NAME, "Flow");
      node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      // The pos argument is not used; the copy is offset by 20 units and keeps the same repeat
      // count.
      RepeatNode node = (RepeatNode)Create(this.rect.position + new Vector2(20, 20));
      node._repeatsCounter = this._repeatsCounter;
      return node;
    }
    protected override void NodeEnable()
    {
    }

    // -------------------------------------------------------------
    // Draw node GUI
    // -------------------------------------------------------------
    protected override void NodeGUI()
    {
    }

    // -------------------------------------------------------------
    // Execute node's callback
    // -------------------------------------------------------------
    public override void Execute(NodeCanvas canvas)
    {
      this.CheckAreAllFlowOutputsConnected();

      this.GetInputValue(Inputs[INPUT_REPEAT_TIME_INDEX], ref _repeatsCounter, canvas);
      // Counts are clamped with no practical upper limit. For example, -3 becomes 1 and 5 stays 5,
      // which means five runs of the Loop target.
      _repeatsCounter = Mathf.Clamp(_repeatsCounter, MINIMAL_REPEAT_VALUE, int.MaxValue);

      for (int i = 0; i < _repeatsCounter; i++)
      {
        // Each pass runs the same node connected to Loop again, one pass after another.
        this.Outputs[OUTPUT_LOOP_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
      }

      // Out runs only once, after every loop pass has been executed.
      this.Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }
  }
}
