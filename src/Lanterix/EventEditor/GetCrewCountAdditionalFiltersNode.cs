/*
 * Counts the crew after the same filters the crew list node applies, giving the count and the
 * count minus one as an index. Five Bool inputs update five serialized flags through
 * UpdateInputValues, which GetValue runs first. The crew then starts from the live characters or
 * everyone in game, optionally loses the captain, and passes the display, expedition and selection
 * filters in that order. Unlike GetCrewNode, the expedition and selection filters default to off
 * here.
 */
using System.Linq;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using System;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Crew Count Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(RG.Lanterix.GoalEditor.Goal)
    })]
    public class GetCrewCountAdditionalFiltersNode : CharacterNode
    {
        public const string ID = "getCrewCountAdditionalFiltersNode";
        // Input indices must follow the order of the CreateInput calls in Create, since
        // UpdateInputValues reads Inputs by these numbers.
        const int CAPTAIN_INPUT_INDEX = 0;
        const string CAPTAIN_INPUT_NAME = "Include captain";
        const int DEAD_INPUT_INDEX = 1;
        const string DEAD_INPUT_NAME = "Exclude dead";
        const int EXPEDITION_INPUT_INDEX = 2;
        const string EXPEDITION_INPUT_NAME = "Exclude non expeditable";
        const int SELECTION_INPUT_INDEX = 3;
        const string SELECTION_INPUT_NAME = "Exclude non selectable";
        const int DISPLAY_INPUT_INDEX = 4;
        const string DISPLAY_INPUT_NAME = "Exclude not displayed";
        // Output 0 is the count and output 1 the index, matching the order of the two CreateOutput
        // calls.
        const int CREW_OUTPUT_INDEX = 0;
        const string CREW_OUTPUT_NAME = "Crew Count";
        const string INDEX_OUTPUT_NAME = "Index";
        const int INDEX_OUTPUT_INDEX = 1;
        const string NODE_NAME = "Get Crew Count";

        // Starting values, saved with the node and passed by ref to GetInputValue on every
        // evaluation.
        [SerializeField] bool _includeCaptain = true;
        // Driven by the "Exclude dead" input: true starts from GetLiveCharacters, false from
        // CharactersInGame.
        [SerializeField] bool _liveOnly = true;
        [SerializeField] bool _excludePreventedFromGoingOnExpedition; //default is set to false because additional filters node were added later in development
        [SerializeField] bool _excludePreventedFromSelectionInEvents; //default is set to false because additional filters node were added later in development
        [SerializeField] bool _excludePreventedFromDisplayingOnShip = true; //it would be strange not to see character who are on 'Hidden on away mission' expedition but cannot go on expedition

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<GetCrewCountAdditionalFiltersNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 40);
            node.name = NODE_NAME;
            node.CreateInput(CAPTAIN_INPUT_NAME, "Bool");
            node.CreateInput(DEAD_INPUT_NAME, "Bool");
            node.CreateInput(EXPEDITION_INPUT_NAME, "Bool");
            node.CreateInput(SELECTION_INPUT_NAME, "Bool");
            node.CreateInput(DISPLAY_INPUT_NAME, "Bool");
            node.CreateOutput(CREW_OUTPUT_NAME, "Int");
            node.CreateOutput(INDEX_OUTPUT_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetCrewCountAdditionalFiltersNode node = (GetCrewCountAdditionalFiltersNode)Create(rect.position + new Vector2(20, 20));
            node._includeCaptain = _includeCaptain;
            node._liveOnly = _liveOnly;
            node._excludePreventedFromDisplayingOnShip = _excludePreventedFromDisplayingOnShip;
            node._excludePreventedFromGoingOnExpedition = _excludePreventedFromGoingOnExpedition;
            node._excludePreventedFromSelectionInEvents = _excludePreventedFromSelectionInEvents;

            return node;
        }
        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Both outputs share the same computation; only the final expression differs.
            if (output != CREW_OUTPUT_INDEX && output != INDEX_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);

            // Must come first, because the choice of starting list and every filter below read
            // these fields.
            UpdateInputValues(canvas);

            // Filtering modifies this list in place (RemoveAt), so it works on a copy of the list
            // the character list returned.
            var charachters = (_liveOnly ? CharacterManager.Instance.GetCharacterList().GetLiveCharacters() : CharacterManager.Instance.GetCharacterList().CharactersInGame).ToList();

            // Guards the read of index 0 below; with no characters every filter is skipped and the
            // count is 0.
            if (charachters.Count > 0)
            {
                // Only the first entry is checked, so the captain is dropped only when it comes
                // first in the list.
                if (!_includeCaptain && charachters[0].RuntimeData.IsCaptain)
                    charachters.RemoveAt(0);

                // Each enabled filter builds a new list from the previous one, so they narrow in
                // sequence; Select(x => x) leaves elements as they are.
                if (_excludePreventedFromDisplayingOnShip)
                    charachters = charachters.Where(x => x.RuntimeData.IsDrawnOnShip()).Select(x => x).ToList();

                if(_excludePreventedFromGoingOnExpedition)
                    charachters = charachters.Where(x => !x.RuntimeData.HasStatusPreventingGoingOnExpeditions()).Select(x => x).ToList();

                if(_excludePreventedFromSelectionInEvents)
                    charachters = charachters.Where(x => !x.RuntimeData.HasStatusPreventingSelectionInEventChoices()).Select(x => x).ToList();
            }

            // The index is the count minus one: 4 crew gives 3, the last zero-based position, and
            // no crew gives -1.
            return output == CREW_OUTPUT_INDEX ? CastValue<T>(charachters.Count) : CastValue<T>(charachters.Count - 1);
        }

        // Reads all five inputs into their fields by ref, in input-index order.
        private void UpdateInputValues(NodeCanvas canvas)
        {
            GetInputValue(Inputs[CAPTAIN_INPUT_INDEX], ref _includeCaptain, canvas);
            GetInputValue(Inputs[DEAD_INPUT_INDEX], ref _liveOnly, canvas);
            GetInputValue(Inputs[EXPEDITION_INPUT_INDEX], ref _excludePreventedFromGoingOnExpedition, canvas);
            GetInputValue(Inputs[SELECTION_INPUT_INDEX], ref _excludePreventedFromSelectionInEvents, canvas);
            GetInputValue(Inputs[DISPLAY_INPUT_INDEX], ref _excludePreventedFromDisplayingOnShip, canvas);
        }
    }
}
