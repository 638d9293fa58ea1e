/*
 * Two game modes: Full (0) and Survival (1).
 */
namespace RG.Lanterix.Common
{
    public enum EGameMode
    {
        Full,
        Survival
    }
}
