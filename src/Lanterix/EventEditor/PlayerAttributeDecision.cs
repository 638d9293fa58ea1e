/*
 * Holds a player's choice of a character attribute, together with the chosen character and whether
 * the whole team was picked.
 */
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    public class PlayerAttributeDecision : PlayerDecision
    {
        public CharacterAttribute Result { get; set; }

        public Character Character { get; set; }

        public bool IsTeam { get; set; }

        public PlayerAttributeDecision()
        {

        }

        public override string ToString()
        {
            return Result.Name.ToString();
        }
    }
}
