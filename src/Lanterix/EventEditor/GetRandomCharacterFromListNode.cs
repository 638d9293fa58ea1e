/*
 * Picks one character at random from a list supplied by another node, and keeps that pick so
 * several readers see the same character. Execute is the flow entry: it checks the flow outputs
 * are connected, draws a fresh character, then runs the node on the Out port. Because the draw
 * comes first, downstream nodes read the new pick. GetValue draws only when nothing has been
 * picked yet, so a read before any flow arrives still yields a character if the list has entries.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Linq;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Get Random Character From List Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameEditor.EndGameCanvas ),
    } )]
    public class GetRandomCharacterFromListNode : CharacterNode
    {
        // Flow ports and data ports are numbered by creation order in Create. The flow input and
        // flow output are each index 0, and the list input and character output are each index 1.
        const int FLOW_INPUT_INDEX = 0;
        const string FLOW_INPUT_NAME = "Randomize selection";

        const int FLOW_OUTPUT_INDEX = 0;
        const string FLOW_OUTPUT_NAME = "Out";

        const string OUTPUT_NAME = "Character";
        const string INPUT_NAME = "Character list";

        const int CHARACTER_INPUT_INDEX = 1;

        const int OUTPUT_INDEX = 1;

        const string NODE_NAME = "Get Random Character From List";
        public const string ID = "getRandomCharacterFromListNode";

        // This is a private field without SerializeField, so it is kept only at runtime and is not
        // copied by Duplicate.
        private Character _chosenCharacter = null;

        public override string GetID => ID;

        public override Node Create( Vector2 pos )
        {
            GetRandomCharacterFromListNode node = CreateInstance<GetRandomCharacterFromListNode>();
            node.rect = new Rect( pos.x, pos.y, 220, 50 );
            node.name = NODE_NAME;
            node.CreateMutliInput( FLOW_INPUT_NAME, "Flow" );
            node.CreateInput( INPUT_NAME, "CharacterList" );
            node.CreateOutput( FLOW_OUTPUT_NAME, "Flow" );
            node.CreateOutput( OUTPUT_NAME, OUTPUT_NAME );
            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            GetRandomCharacterFromListNode duplicate = (GetRandomCharacterFromListNode)Create( rect.position + new Vector2( 20, 20 ) );
            return duplicate;
        }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate()
        {
        }

        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != OUTPUT_INDEX )
                throw new NodeOutputNotFoundException( output, ID );

            if( _chosenCharacter == null )
            {
                ChooseCharacter( canvas );
            }

            return CastValue<T>( _chosenCharacter );
        }

        public override void Execute( NodeCanvas canvas )
        {
            CheckAreAllFlowOutputsConnected();
            ChooseCharacter( canvas );
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling( canvas );
        }

        private void ChooseCharacter( NodeCanvas canvas )
        {
            List<Character> list = GetInputValue<List<Character>>( Inputs[CHARACTER_INPUT_INDEX], canvas );
            if( list != null && list.Count > 0 )
            {
                // Unity's integer Random.Range excludes its upper bound, so with 4 entries the
                // index is 0 to 3. A null or empty list leaves any earlier pick in place.
                _chosenCharacter = list[UnityEngine.Random.Range( 0, list.Count )];
            }
        }
    }
}
