/*
 * Romantic interest options: NONE, MALE, FEMALE or BOTH.
 */
namespace RG.Lanterix.Survival
{
    public enum ERomanticInterests
    {
        NONE,
        MALE,
        FEMALE,
        BOTH
    }
}
