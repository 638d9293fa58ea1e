/*
 * Reports the StartingCrew value of the character manager's character list as an integer output.
 * The node has no inputs and no stored state. GetValue reads the list afresh on each call, and
 * Duplicate simply creates a blank node offset from this one.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node( false, "Character Nodes/Get Starting Crew Node", new Type[]
    {
        typeof( SurvivalEvent ),
        typeof( ReportEvent ),
        typeof( SystemEvent ),
        typeof( NodeFunction ),
        typeof( SystemStatusEvent ),
        typeof( ExpeditionEvent ),
        typeof( EndGameCanvas ),
        typeof( Goal ),
        typeof( ConditionEvent ),
    })]

    public class GetStartingCrewNode : CharacterNode
    {
        #region Fields

        public const string Id = "getStartingCrewNode";

        const int CREW_OUTPUT_INDEX = 0;
        const string CREW_OUTPUT_NAME = "Crew";
        const string NODE_NAME = "Get Starting Crew";

        #endregion // Fields

        #region Properties

        public override string GetID => Id;

        #endregion // Properties

        #region Methods

        public override Node Create( Vector2 pos )
        {
            GetStartingCrewNode node = CreateInstance<GetStartingCrewNode>();
            node.rect = new Rect( pos.x, pos.y, 200, 40 );
            node.name = NODE_NAME;

            // Outputs
            node.CreateOutput( CREW_OUTPUT_NAME, "Int" );

            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            // With no fields to carry over, a plain Create at this node's position plus (20, 20)
            // is a complete copy. The pos argument does not affect placement.
            return Create( rect.position + new Vector2( 20, 20 ) );
        }

        protected override void NodeGUI() { }

        public override T GetValue<T>( int output, NodeCanvas canvas )
        {
            if( output != CREW_OUTPUT_INDEX )
                throw new NodeOutputNotFoundException( output, Id );

            // The list is fetched on every evaluation, so a change to StartingCrew between
            // evaluations shows up in the next result. Any output index other than 0 throws first.
            CharacterList characters = CharacterManager.Instance.GetCharacterList();
            int returnValue = characters.StartingCrew;

            return CastValue<T>( returnValue );
        }

        #endregion // Methods
    }
}
