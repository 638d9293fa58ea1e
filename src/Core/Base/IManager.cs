namespace RG.Core.Base
{
    /// <summary>
    /// Marks the singleton managers of the studio's shared layer.
    /// </summary>
    public interface IManager
    {
    }
}
