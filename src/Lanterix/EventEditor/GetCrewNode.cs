/*
 * Builds the crew as a "CharacterList" for event graphs, narrowed by five Bool switches. GetValue
 * first refreshes the five serialized flags from the inputs through UpdateInputValues, then copies
 * either the live characters or everyone in game into a new list. It optionally drops the captain
 * and then applies the display, expedition and selection filters in that order. Here every filter
 * defaults to on, unlike the count node's expedition and selection defaults.
 * GetCrewCountAdditionalFiltersNode runs the same steps and counts the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Crew Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(RG.Lanterix.GoalEditor.Goal),
        typeof(ConditionEvent)
    })]
    public class GetCrewNode : CharacterNode
    {
        public const string Id = "getCrewNode";
        // Input indices follow the order of the CreateInput calls in Create; UpdateInputValues
        // relies on this match.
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
        const int CREW_OUTPUT_INDEX = 0;
        const string CREW_OUTPUT_NAME = "Crew";
        const string NODE_NAME = "Get Crew";

        // By default the node includes the captain, keeps only live characters and excludes anyone
        // prevented from expeditions, selection or display.
        [SerializeField] bool _includeCaptain = true;
        [SerializeField] bool _liveOnly = true;
        [SerializeField] bool _excludePreventedFromGoingOnExpedition = true;
        [SerializeField] bool _excludePreventedFromSelectionInEvents = true;
        [SerializeField] bool _excludePreventedFromDisplayingOnShip = true;

        public override string GetID => Id;

        public override Node Create(Vector2 pos)
        {
            GetCrewNode node = CreateInstance<GetCrewNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 40);
            node.name = NODE_NAME;
            node.CreateInput(CAPTAIN_INPUT_NAME, "Bool");
            node.CreateInput(DEAD_INPUT_NAME, "Bool");
            node.CreateInput(EXPEDITION_INPUT_NAME, "Bool");
            node.CreateInput(SELECTION_INPUT_NAME, "Bool");
            node.CreateInput(DISPLAY_INPUT_NAME, "Bool");
            node.CreateOutput(CREW_OUTPUT_NAME, "CharacterList");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored; the copy is placed 20 units right and down from this
            // node and carries all five flags.
            GetCrewNode node = (GetCrewNode)Create(rect.position + new Vector2(20, 20));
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
            if (output != CREW_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, Id);

            UpdateInputValues(canvas);

            // result is built fresh in each call, so the filters below change only this list; temp
            // is reused as scratch space by each filter.
            List<Character> result = new List<Character>();
            List<Character> temp = new List<Character>();

            // Driven by the "Exclude dead" input: true copies GetLiveCharacters, false copies
            // CharactersInGame.
            if (_liveOnly)
            {
                List<Character> charactersList = CharacterManager.Instance.GetCharacterList().GetLiveCharacters();

                for (int i = 0; i < charactersList.Count; i++)
                {
                    result.Add(charactersList[i]);
                }
            }
            else
            {
                List<Character> charactersList = CharacterManager.Instance.GetCharacterList().CharactersInGame;

                for (int i = 0; i < charactersList.Count; i++)
                {
                    result.Add(charactersList[i]);
                }
            }

            // An empty crew skips everything below, including the read of result[0], and returns
            // an empty list.
            if (result.Count > 0)
            {
                // Only the first entry is checked, so the captain is removed only when it comes
                // first in the list.
                if (!_includeCaptain && result[0].RuntimeData.IsCaptain)
                    result.RemoveAt(0);

                // Each filter copies the characters it keeps into temp, then refills result from
                // temp, so result keeps its original order.
                if (_excludePreventedFromDisplayingOnShip)
                {
                    temp.Clear();

                    for (int i = 0; i < result.Count; i++)
                    {
                        if (result[i].RuntimeData.IsDrawnOnShip())
                            temp.Add(result[i]);
                    }

                    result.Clear();

                    for (int i = 0; i < temp.Count; i++)
                    {
                        result.Add(temp[i]);
                    }
                }

                // Works on the list already narrowed by the display filter; for example 5 crew
                // with one hidden and a different one barred from expeditions leaves 3.
                if(_excludePreventedFromGoingOnExpedition)
                {
                    temp.Clear();

                    for (int i = 0; i < result.Count; i++)
                    {
                        if (!result[i].RuntimeData.HasStatusPreventingGoingOnExpeditions())
                            temp.Add(result[i]);
                    }

                    result.Clear();

                    for (int i = 0; i < temp.Count; i++)
                    {
                        result.Add(temp[i]);
                    }
                }

                // Last filter, removing characters with a status that prevents selection in event
                // choices.
                if(_excludePreventedFromSelectionInEvents)
                {
                    temp.Clear();

                    for (int i = 0; i < result.Count; i++)
                    {
                        if (!result[i].RuntimeData.HasStatusPreventingSelectionInEventChoices())
                            temp.Add(result[i]);
                    }

                    result.Clear();

                    for (int i = 0; i < temp.Count; i++)
                    {
                        result.Add(temp[i]);
                    }
                }
            }

            // Returns the list built in this call; with no characters it is empty, not null.
            return CastValue<T>(result);
        }

        // Pulls each input into its field by ref, in input-index order, at the start of every
        // GetValue.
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
