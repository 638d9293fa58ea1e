/// <summary>
/// A view that decides which of its buttons are interactable. GamepadButtons find it on their
/// RefreshInteractableSource or in their parents, and in ON_REFRESH mode leave enabling to it.
/// </summary>
public interface IRefreshInteractable {
    void RefreshInteractable();
}
