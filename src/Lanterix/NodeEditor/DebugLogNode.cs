/*
 * A flow node that fills a text template with the values of its parameter inputs, writes the
 * result with Debug.Log and then runs the node on its first flow output. The template is the
 * serialized _textInput unless the Text input is connected; in that case the connected value
 * replaces _textInput and stays on the node. Inputs from index 2 onward are parameters, filled
 * into the {0}, {1}, ... placeholders in input order.
 */
namespace RG.Lanterix.NodeEditor
{
  using System;
  using RG.Lanterix.EventEditor;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.EndGameEditor;
  using NodeEditorFramework;
  using UnityEngine;

  /// <summary>
  /// Node responsible for displaying debug log in Unity's debug log system.
  /// </summary>
  [Node(false, "Utility Nodes/Debug Log Node", new Type[]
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
  public class DebugLogNode : FlowNode
  {
    /// <summary>
    /// LanterixNode's ID.
    /// </summary>
    public const string ID = "GE_DebugLogNode";
    public override string GetID
    {
      get { return ID; }
    }

    public const string NODE_NAME = "Debug Log";
    // Text sits at index 1, after the flow input at 0, so parameters start at index 2.
    private const int TEXT_INPUT_ID = 1;
    private const string TEXT_INPUT_NAME = "Text";
    // In string.Format, "{{{1}}}" writes the second argument between literal braces. For example,
    // arguments ("Param 0", 0) produce "Use {0} in your Text input."
    private const string OBJECT_INPUT_NOT_IN_USE_WARNING_MESSAGE = "Input {0} is connected but it's not in use. Use {{{1}}} in your Text input.";
    private const string PARAMS_COUNT_DONT_MATCH = "There is to many parameters in string ({0}) than a actual parameters list ({1})";

    // -------------------------------------------------------------
    // Node's data
    // -------------------------------------------------------------
    [SerializeField, TextArea(5, 10)]
    private string _textInput;

    // -------------------------------------------------------------
    // Create node instance from Unity Editor
    // -------------------------------------------------------------
    public override Node Create(Vector2 pos)
    {
      var node = CreateInstance<DebugLogNode>();
      node.rect = new Rect(pos.x, pos.y, 150, 100);
      node.name = NODE_NAME;
      // Create builds the flow input, Text and a single "Param 0", so a new node has exactly one
      // parameter slot at index 2.
      node.CreateMutliInput(INPUT_IN_NAME, "Flow");
      node.CreateInput(TEXT_INPUT_NAME, "String");
      node.CreateInput("Param 0", ObjectConnection.ID);
      node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      DebugLogNode node = (DebugLogNode)Create(this.rect.position + new Vector2(20, 20));
      node._textInput = this._textInput;
      return node;
    }

    private void UpdateInputsCount()
    {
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
    // When something changes on node UI
    // -------------------------------------------------------------
    protected override void OnNodeValidate()
    {
    }

    // -------------------------------------------------------------
    // Execute node's callback
    // -------------------------------------------------------------
    public override void Execute(NodeCanvas canvas)
    {
      if (Inputs[TEXT_INPUT_ID].isConnected)
      {
        // The string is read from the output of the connected node and stored in _textInput, so it
        // replaces the text entered in the editor.
        _textInput = Inputs[TEXT_INPUT_ID].GetCustomNodeAcrossConnection<LanterixNode>().GetValueWithErrorHandling<string>(this.GetConnectedoutput(Inputs[TEXT_INPUT_ID]), canvas);
      }

      // -------------------------------------------------------------
      // Copying all inputs to the array
      // -------------------------------------------------------------
      object[] paramsToDisplay = new object[Inputs.Count - 2];
      // The array holds one slot per parameter input (Inputs.Count minus the flow and Text
      // inputs). string.Format throws FormatException if the template uses an index at or past its
      // length, for example "{1}" with a single parameter.
      for (int i = 2; i < Inputs.Count; i++)
      {
        // A null parameter is shown as the text NULL. For example, the template "Day {0}" with a
        // null input logs "Day NULL".
        paramsToDisplay[i - 2] = this.GetInputValue<object>(Inputs[i], canvas) ?? "NULL";
      }

      // -------------------------------------------------------------
      // Displaying actual log in console
      // -------------------------------------------------------------
      Debug.Log(string.Format(_textInput, paramsToDisplay));
      // The flow-output check runs only after the message has been logged.
      this.CheckAreAllFlowOutputsConnected();
      // -------------------------------------------------------------
      // Executing next node
      // -------------------------------------------------------------
      this.Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }
  }
}
