/*
 * Terminal node in expedition graphs that decides once whether the expedition's character comes
 * back. It has a flow input but no outputs, so the flow ends here. The result is stored on the
 * parent ExpeditionEvent, and a flag on that event stops the outcome from being worked out again.
 */
using NodeEditorFramework;
using RG.Lanterix.Survival;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Expedition Nodes/End Character Return Evaluation Node",
        new System.Type[]
        {
            typeof(ExpeditionEvent)
        })]
    public class EndCharacterReturnEvaluationNode : FlowNode
    {
        public const string ID = "EE_EndCharacterReturnEvaluationNode";

        public override string GetID => ID;

        public override Node Create(UnityEngine.Vector2 pos)
        {
            var node = UnityEngine.ScriptableObject.CreateInstance<EndCharacterReturnEvaluationNode>();

            node.rect = new UnityEngine.Rect(pos.x, pos.y, 250, 50);
            node.name = "End Character Return Evaluation";

            // Only an input is created; with no flow output, execution stops at this node.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(UnityEngine.Vector2 pos)
        {
            return Create(rect.position + new UnityEngine.Vector2(20, 20));
        }

        public override void Execute(NodeCanvas canvas)
        {
            // If the parent event is not an ExpeditionEvent, the cast yields null and Execute does
            // nothing.
            ExpeditionEvent expeditionEvent = ParentEvent as ExpeditionEvent;

            // The ReturnEvaluated check means the outcome is decided at most once per event, even
            // if several paths reach this node.
            if (expeditionEvent != null && expeditionEvent.ReturnEvaluated == false)
            {
                Character character = ExpeditionManager.Instance.GetExpeditionCharacter();
                // The character counts as returned exactly when it has no status that prevents
                // return from an expedition.
                expeditionEvent.CharacterReturned = (character.RuntimeData.HasStatusPreventingReturnFromExpedition() == false);
                // Setting this flag after the result is stored means later runs leave
                // CharacterReturned unchanged.
                expeditionEvent.ReturnEvaluated = true;
            }
        }
    }
}
