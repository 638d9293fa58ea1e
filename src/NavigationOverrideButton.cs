/*
 * A Button whose directional navigation first consults its own ordered per-direction lists and
 * falls back to Unity's default search when none yields a target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigationOverrideButton : Button, INavigationMappable {
    [SerializeField]
    private InputMappingTag _mappingTag;
    [HideInInspector]
    public List<Selectable> Down;
    [HideInInspector]
    public List<Selectable> Left;
    [HideInInspector]
    public List<Selectable> Up;
    [HideInInspector]
    public List<Selectable> Right;

    /// <summary>
    /// Returns the first enabled, interactable, active entry. An entry carrying a
    /// NavigationMappingTemplate is replaced by its mapped target, or skipped if that target is
    /// unset. For example, with [A inactive, B template with no target, C], the result is C.
    /// </summary>
    private Selectable _getFirstAvailableFromList(List<Selectable> list) {
        for (int i = 0; i < list.Count; i++) {
            var listSelectable = list[i];
            if (listSelectable.enabled && listSelectable.interactable && listSelectable.gameObject.activeInHierarchy && listSelectable.IsInteractable()) {
                NavigationMappingTemplate mappingTemplate = listSelectable.GetComponent<NavigationMappingTemplate>();
                if (mappingTemplate != null) {
                    if (mappingTemplate.CurrentlyMappedTarget != null) {
                        return mappingTemplate.CurrentlyMappedTarget;
                    }
                } else {
                    return listSelectable;
                }
            }
        }
        return null;
    }

    public override Selectable FindSelectableOnDown() {
        return _getFirstAvailableFromList(Down) ?? base.FindSelectableOnDown();
    }
    public override Selectable FindSelectableOnLeft() {
        return _getFirstAvailableFromList(Left) ?? base.FindSelectableOnLeft();
    }
    public override Selectable FindSelectableOnUp() {
        return _getFirstAvailableFromList(Up) ?? base.FindSelectableOnUp();
    }
    public override Selectable FindSelectableOnRight() {
        return _getFirstAvailableFromList(Right) ?? base.FindSelectableOnRight();
    }
    /// <summary>
    /// Appends to the existing lists without clearing them; null arguments are ignored.
    /// </summary>
    public void AddNavigationMapping(List<Selectable> down, List<Selectable> left, List<Selectable> up, List<Selectable> right) {
        if (down != null) {
            Down.AddRange(down);
        }
        if (left != null) {
            Left.AddRange(left);
        }
        if (up != null) {
            Up.AddRange(up);
        }
        if (right != null) {
            Right.AddRange(right);
        }
    }

    public InputMappingTag MappingTag {
        get {
            return _mappingTag;
        }
    }
}
