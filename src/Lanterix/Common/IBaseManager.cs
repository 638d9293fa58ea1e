namespace RG.Lanterix.Common
{
    /// <summary>
    /// Marks a component as a manager that LevelManager collects from its children and hands out
    /// by type through GetManager.
    /// </summary>
    public interface IBaseManager
    {
    }
}
