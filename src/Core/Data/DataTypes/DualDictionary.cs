namespace RG.Core.Data.DataTypes
{
    /// <summary>
    /// The values a session keeps; no code reads or writes any yet.
    /// </summary>
    [System.Serializable]
    public class DualDictionary
    {
    }
}
