/*
 * An annotation node with no inputs, outputs or execution logic; it only keeps a text and a width
 * and height that are serialized with the canvas. GetNodeRect combines the node's rect position
 * with the stored size, so the reported bounds come from _sizeX and _sizeY rather than from the
 * rect's own width and height.
 */
namespace RG.Lanterix.NodeEditor
{
  using System;
  using RG.Lanterix.EventEditor;
  using RG.Lanterix.GoalEditor;
  using RG.Lanterix.EndGameEditor;
  using NodeEditorFramework;
  using UnityEngine;

  [Node(false, "Utility Nodes/Comment Node", new Type[]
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
  public class CommentNode : LanterixNode
  {
    /// <summary>
    /// LanterixNode's ID.
    /// </summary>
    public const string ID = "GE_CommentNode";
    public override string GetID
    {
      get { return ID; }
    }

    public const string NODE_NAME = "Comment";

    [SerializeField]
    private string _textInput;

    [SerializeField]
    private float _sizeX;

    [SerializeField]
    private float _sizeY;

    public override Node Create(Vector2 pos)
    {
      var node = CreateInstance<CommentNode>();
      node.rect = new Rect(pos.x, pos.y, 150, 100);
      // The starting size matches the 150 by 100 rect, so the stored size and the rect agree when
      // the node is created.
      node._sizeX = 150;
      node._sizeY = 100;
      node.name = NODE_NAME;
      return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
      // The pos argument is not used; the copy is offset by 20 units and takes over the text and
      // the stored size.
      CommentNode node = (CommentNode)Create(this.rect.position + new Vector2(20, 20));
      node._textInput = this._textInput;
      node._sizeX = _sizeX;
      node._sizeY = _sizeY;
      return node;
    }

    public override Rect GetNodeRect()
    {
      // Position comes from the rect and size from the serialized fields. For example, a rect at
      // (10, 20) with stored size 300 by 80 reports (10, 20, 300, 80).
      return new Rect(this.rect.position.x, this.rect.position.y, this._sizeX, this._sizeY);
    }

    protected override void NodeEnable()
    {
    }

    protected override void NodeGUI()
    {
    }
  }
}
