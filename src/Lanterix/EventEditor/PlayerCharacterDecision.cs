/*
 * Holds the character a player picked, as a PlayerDecision result.
 */
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    public class PlayerCharacterDecision : PlayerDecision
    {
        public Character Result;

        public PlayerCharacterDecision()
        {
       
        }
    }
}
