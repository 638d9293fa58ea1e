namespace RG.Lanterix.Survival
{
    public enum EPlayerChoice
    {
        /// <summary>
        /// NONE (0) and NO_CHOICE (1) are different values; do not treat them as the same.
        /// </summary>
        NONE,

        // Current events data
        NO_CHOICE,

        // Given by Player
        YES,
        NO,

        // System Parsec data
        ATTRIBUTE,
        ITEM,
        CHARACTER,

        // ship stats
        RESOURCE,

        // Missing Survival States from UtilityData
        SPRITE
    }
}
