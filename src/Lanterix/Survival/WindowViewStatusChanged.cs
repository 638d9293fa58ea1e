namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Method type delegate of the changed window view status.
    /// </summary>
    public delegate void WindowViewStatusChanged();
}
