/// <summary>
/// How a GamepadButton takes a request to change whether it is interactable.
/// </summary>
public enum RefreshInteractableMode {
    /// <summary>
    /// Every request is applied at once.
    /// </summary>
    ALWAYS,
    /// <summary>
    /// An enable request waits for the button's IRefreshInteractable, and DontRefreshInteractable
    /// blocks every request.
    /// </summary>
    ON_REFRESH
}
