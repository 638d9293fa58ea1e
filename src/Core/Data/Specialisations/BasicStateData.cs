namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// Data of a BasicState; it holds no runtime state of its own.
    /// </summary>
    public class BasicStateData : DataObject
    {
    }
}
