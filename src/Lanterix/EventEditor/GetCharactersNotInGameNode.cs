/*
 * Outputs every character that exists but is not currently in the game, as a "CharacterList".
 * GetValue reads the full list and the in-game list from the character manager on each call and
 * keeps those of the full list that the in-game list does not contain. The node has no state, so
 * Duplicate simply creates a fresh one.
 */
using System;
using System.Linq;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get CharactersNotInGame Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas)
    })]
    public class GetCharactersNotInGameNode : CharacterNode
    {
        public const string Id = "getCharactersNotInGameNode";
        private const int OUTPUT_OUT_INDEX = 0;
        private const string NODE_NAME = "Get Characters Not In Game";
        public override string GetID => Id;
        private const string OUTPUT_NAME = "Characters not in game";

        public override Node Create(Vector2 pos)
        {
            GetCharactersNotInGameNode node = CreateInstance<GetCharactersNotInGameNode>();
            node.rect = new Rect(pos.x, pos.y, 175, 40);
            node.name = NODE_NAME;
            node.CreateOutput(OUTPUT_NAME, "CharacterList");

            return node;
        }
        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored; the copy is placed 20 units right and down from this
            // node.
            return Create(rect.position + new Vector2(20, 20));
        }
        protected override void NodeGUI()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if(output != OUTPUT_OUT_INDEX)
                throw new NodeOutputNotFoundException(output, Id);

            var charactersInGame = CharacterManager.Instance.GetCharacterList().CharactersInGame;
            var allCharacters = CharacterManager.Instance.GetCharacterList().AllCharacters;
            // Keeps the full list's order and checks in-game membership per character, so the cost
            // grows with the product of both sizes. Example: all {A, B, C} with {B} in game gives
            // {A, C}. Select(x => x) leaves elements unchanged, and ToList builds a new list for
            // the result.
            var charactersNotInGame = allCharacters.Where(x => !charactersInGame.Contains(x)).Select(x => x).ToList();

            return CastValue<T>(charactersNotInGame);
        }
    }
}
