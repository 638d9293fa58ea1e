/*
 * Exposes the mission state as a Bool output. The node has no inputs. Each time its output is
 * pulled, GetValue asks the MissionManager singleton whether a mission is ongoing, so the value
 * reflects the state at that moment rather than at creation.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Mission/Is Mission Ongoing Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(Goal),
        typeof(SystemEvent),
        typeof(ConditionEvent),
    })]
    public class IsMissionOngoingNode : LanterixNode
    {
        public const string ID = "PE_IsMissionOngoingNode";
        public const string NODE_NAME = "Is Mission Ongoing";

        private const int OUTPUT_IS_ONGOING = 0;
        private const string OUTPUT_IS_ONGOING_NAME = "Is Ongoing";

        public override string GetID
        {
            get { return ID; }
        }
        
        public override Node Create(Vector2 pos)
        {
            IsMissionOngoingNode node = CreateInstance<IsMissionOngoingNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 100);

            node.name = NODE_NAME;
            
            node.CreateOutput(OUTPUT_IS_ONGOING_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The node has no fields to copy, so duplicating just builds a fresh node offset by 20
            // units from pos.
            return (IsMissionOngoingNode) Create(pos + new Vector2(20, 20));
        }
        
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Output 0 is the single output; any other index throws NotExistingOutputException.
            if (output != OUTPUT_IS_ONGOING)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            return CastValue<T>(MissionManager.Instance.IsMissionOngoing());
        }
    }
}
