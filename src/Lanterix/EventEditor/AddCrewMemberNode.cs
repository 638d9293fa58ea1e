/*
 * Puts a character into the in-game crew when there is room, then passes control to the next node
 * in an event graph. Create lays out a flow input, a character input and a flow output. Duplicate
 * copies the stored character. Execute reads the character, checks it against the character list
 * from CharacterManager's shared instance, and then runs the node wired to the output.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;


namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Add Crew Member Node", new[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
    })]
    public class AddCrewMemberNode : CharacterNode
    {
        public const string Id = "EE_AddCrewMemberNode";
        
        // Index values follow Create's order, not declaration order: flow In is 0 and Character is
        // 1, and the single output is 0.
        private const int FLOW_INPUT_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;
        private const int CHARACTER_INPUT_INDEX = 1;

        private const string NODE_NAME = "Add Crew Member";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string CHARACTERS_INPUT_NAME = "Character";

        // Crew cap tested in Execute. With 3 characters listed, one more is added; with 4 or more,
        // the add is skipped.
        private const int MAX_CREW_SIZE = 4;
        [SerializeField]
        private Character _character;

        #region PROPERTIES

        public override string GetID
        {
            get { return AddCrewMemberNode.Id; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS
        #endregion CONSTRUCTORS

        public override Node Create(Vector2 pos)
        {
            AddCrewMemberNode node = CreateInstance<AddCrewMemberNode>();
            node.rect = new Rect(pos.x, pos.y, 220, 40);

            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, NodeSideUtilities.Connections.FLOW);
            node.CreateInput(CHARACTERS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER);
            node.CreateOutput(OUTPUT_NAME, NodeSideUtilities.Connections.FLOW);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy sits 20 units right and down of this node and carries the same stored
            // character.
            AddCrewMemberNode addCrewMemberNode = (AddCrewMemberNode)Create(rect.position + new Vector2(20, 20));
            addCrewMemberNode._character = _character;
            return addCrewMemberNode;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            CheckAreAllFlowOutputsConnected();
            // The field is passed by reference, so the checks below use whatever the read leaves
            // in it.
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);

            CharacterList characterList = CharacterManager.Instance.GetCharacterList();

            // The character is added only when the count is below MAX_CREW_SIZE, the character is
            // non-null and CharactersInGame does not already contain it. Running the node twice
            // with the same character therefore adds it once.
            if (characterList.GetCharacterCount() < MAX_CREW_SIZE && _character != null)
            {
                if (characterList.CharactersInGame.Contains(_character) == false)
                {
                    characterList.AddCharToList(_character);
                }
            }
            
            // Reached whether or not the character was added, so the graph continues either way.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
