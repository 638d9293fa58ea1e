using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A selectable whose gamepad navigation comes from override lists, filled from the
/// NavigationMappingTemplate entry that matches its MappingTag.
/// </summary>
public interface INavigationMappable {
    InputMappingTag MappingTag { get; }

    /// <summary>
    /// Appends to the down, left, up and right lists; a null list leaves its direction unchanged.
    /// </summary>
    void AddNavigationMapping(List<Selectable> down, List<Selectable> left, List<Selectable> up, List<Selectable> right);
}
