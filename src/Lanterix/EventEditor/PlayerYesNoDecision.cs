/*
 * Holds a player's yes/no answer; GetYesNoResultNode branches its flow on this Result.
 */
namespace RG.Lanterix.EventEditor
{
    public class PlayerYesNoDecision : PlayerDecision
    {
        public bool Result { get; set; }

        public PlayerYesNoDecision()
        {
            
        }

        public override string ToString()
        {
            return Result.ToString();
        }
    }
}
