/*
 * Chooses a random crew member from the characters in game after optional filters, and reports
 * both the member and whether any character matched. The five flags are serialized defaults that
 * UpdateInputValues may overwrite from the boolean ports whenever a choice is made.
 * ChooseCharacter narrows the character manager's list one filter at a time and draws one entry.
 * Execute draws again on every flow pass before passing control on, while GetValue draws only when
 * no member is stored. The stored member links the flow path to both data outputs.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;
using System.Linq;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Get Random Crew Member Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
    } )]
    public class GetRandomCrewMemberNode : CharacterNode
    {
        // Indices follow the order ports are added in Create. Inputs are flow then the five
        // booleans (0 to 5), and outputs are flow, member and success (0 to 2).
        const int FLOW_INPUT_INDEX = 0;
        const string FLOW_INPUT_NAME = "Randomize selection";

        const int CAPTAIN_INPUT_INDEX = 1;
        const string CAPTAIN_INPUT_NAME = "Include captain";

        const int DEAD_INPUT_INDEX = 2;
        const string DEAD_INPUT_NAME = "Exclude dead";

        const int EXPEDITION_INPUT_INDEX = 3;
        const string EXPEDITION_INPUT_NAME = "Exclude non expeditable";

        const int SELECTION_INPUT_INDEX = 4;
        const string SELECTION_INPUT_NAME = "Exclude non selectable";

        const int DISPLAY_INPUT_INDEX = 5;
        const string DISPLAY_INPUT_NAME = "Exclude not displayed";

        const int CHARACTER_OUTPUT_INDEX = 1;
        const string CHARACTER_OUTPUT_NAME = "Crew member";

        const int FLOW_OUTPUT_INDEX = 0;
        const string FLOW_OUTPUT_NAME = "Out";

        const string SUCCESS_OUTPUT_NAME = "Member matching criteria found";
        const int SUCCESS_OUTPUT_INDEX = 2;

        const string NODE_NAME = "Get Random Crew Member";
        public const string ID = "EE_getRandomCrewMemberNode";

        // These defaults apply to new nodes. Duplicate copies all five flags, so a copy filters
        // the same way.
        [SerializeField]
        private bool _includeCaptain = true;

        [SerializeField]
        private bool _excludeDeadCharacters = true;

        [SerializeField]
        private bool _excludePreventedFromGoingOnExpedition = true;

        [SerializeField]
        private bool _excludePreventedFromSelectionInEvents = true;

        [SerializeField]
        private bool _excludePreventedFromDisplayingOnShip = true;

        // Not saved with the asset. Null means no draw has found anyone yet, which both GetValue
        // and the success output rely on.
        private Character _chosenCharacter = null;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            GetRandomCrewMemberNode node = CreateInstance<GetRandomCrewMemberNode>();
            node.rect = new Rect( pos.x, pos.y, 225, 50 );
            node.name = NODE_NAME;
            node.CreateMutliInput( FLOW_INPUT_NAME, "Flow" );
            node.CreateInput( CAPTAIN_INPUT_NAME, "Bool" );
            node.CreateInput( DEAD_INPUT_NAME, "Bool" );
            node.CreateInput( EXPEDITION_INPUT_NAME, "Bool" );
            node.CreateInput( SELECTION_INPUT_NAME, "Bool" );
            node.CreateInput( DISPLAY_INPUT_NAME, "Bool" );
            node.CreateOutput( FLOW_OUTPUT_NAME, "Flow" );
            node.CreateOutput( CHARACTER_OUTPUT_NAME, "Character" );
            node.CreateOutput( SUCCESS_OUTPUT_NAME, "Bool" );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            GetRandomCrewMemberNode duplicate = (GetRandomCrewMemberNode)Create( rect.position + new Vector2( 20, 20 ) );
            duplicate._excludePreventedFromDisplayingOnShip = _excludePreventedFromDisplayingOnShip;
            duplicate._excludePreventedFromGoingOnExpedition = _excludePreventedFromGoingOnExpedition;
            duplicate._excludePreventedFromSelectionInEvents = _excludePreventedFromSelectionInEvents;
            duplicate._excludeDeadCharacters = _excludeDeadCharacters;
            duplicate._includeCaptain = _includeCaptain;
            return duplicate;
        }

        protected override void NodeEnable() { }
        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
        }

        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            // A failed draw leaves null here, so a read after an empty result tries again instead
            // of keeping the empty answer.
            if( _chosenCharacter == null )
            {
                ChooseCharacter( canvas );
            }

            if( output == CHARACTER_OUTPUT_INDEX )
            {
                return CastValue<T>( _chosenCharacter );
            }
            else if( output == SUCCESS_OUTPUT_INDEX )
            {
                // True only when the current draw found someone. If every candidate is filtered
                // out, the member output yields null and this yields false.
                bool returnValue = _chosenCharacter != null;

                return CastValue<T>( returnValue );
            }
            else
                throw new NodeOutputNotFoundException( output, ID );
        }

        public override void Execute( NodeCanvas canvas )
        {
            // Choosing before handing flow on means nodes further down read this pass's member,
            // not one left over from an earlier pass.
            CheckAreAllFlowOutputsConnected();
            ChooseCharacter( canvas );
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling( canvas );
        }

        private void ChooseCharacter( NodeCanvas canvas )
        {
            // The flags are refreshed first, so connected boolean nodes can change the filters for
            // each draw.
            UpdateInputValues( canvas );

            var list =
                CharacterManager.Instance.GetCharacterList().CharactersInGame;

            // Each enabled filter builds a new list from the previous one. Example: 6 crew with 1
            // dead and the living captain excluded goes 6 → 5 → 4. If 1 more is blocked from
            // events, 3 remain, and Random.Range(0, 3) picks index 0, 1 or 2.
            if( _excludeDeadCharacters )
            {
                list = list.Where( x => x.RuntimeData.IsAlive() ).Select( x  => x ).ToList();
            }
            if( !_includeCaptain )
            {
                list = list.Where( x => !x.RuntimeData.IsCaptain ).Select( x => x ).ToList();
            }
            if( _excludePreventedFromSelectionInEvents )
            {
                list = list.Where( x => !x.RuntimeData.HasStatusPreventingSelectionInEventChoices() ).Select( x => x ).ToList();
            }
            if( _excludePreventedFromDisplayingOnShip )
            {
                // Unlike the other filters, this one keeps characters for which IsDrawnOnShip is
                // true, rather than dropping those with a blocking status.
                list = list.Where( x => x.RuntimeData.IsDrawnOnShip() ).Select( x => x ).ToList();
            }
            if( _excludePreventedFromGoingOnExpedition )
            {
                list = list.Where( x => !x.RuntimeData.HasStatusPreventingGoingOnExpeditions() ).Select( x => x ).ToList();
            }

            if( list.Count == 0 )
            {
                _chosenCharacter = null;
            }
            else
            {
                _chosenCharacter = list[UnityEngine.Random.Range( 0, list.Count )];
            }
        }

        private void UpdateInputValues( NodeCanvas canvas )
        {
            GetInputValue( Inputs[CAPTAIN_INPUT_INDEX], ref _includeCaptain, canvas );
            GetInputValue( Inputs[DEAD_INPUT_INDEX], ref _excludeDeadCharacters, canvas );
            GetInputValue( Inputs[EXPEDITION_INPUT_INDEX], ref _excludePreventedFromGoingOnExpedition, canvas );
            GetInputValue( Inputs[SELECTION_INPUT_INDEX], ref _excludePreventedFromSelectionInEvents, canvas );
            GetInputValue( Inputs[DISPLAY_INPUT_INDEX], ref _excludePreventedFromDisplayingOnShip, canvas );
        }
    }
}
