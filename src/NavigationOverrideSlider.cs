/*
 * Slider that can take explicit navigation targets for each direction before falling back to
 * Unity's automatic navigation. For each direction it returns the first usable entry in that
 * direction's list. An entry carrying a NavigationMappingTemplate is replaced by that template's
 * current mapped target. Targets are added through AddNavigationMapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class NavigationOverrideSlider : Slider, INavigationMappable
{
    [SerializeField]
    InputMappingTag _mappingTag = null;
    /// <summary>
    /// Candidate lists are checked in order, and the first usable entry wins.
    /// </summary>
    [HideInInspector] public List<Selectable> Down;
    [HideInInspector] public List<Selectable> Left;
    [HideInInspector] public List<Selectable> Up;
    [HideInInspector] public List<Selectable> Right;
    private Selectable _getFirstAvailableFromList(List<Selectable> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            Selectable selectable = list[i];
            // Entries that are disabled, inactive in the hierarchy or not interactable are
            // skipped.
            if (selectable.enabled && selectable.gameObject.activeInHierarchy && selectable.IsInteractable())
            {
                NavigationMappingTemplate navigationMappingTemplate = selectable.GetComponent<NavigationMappingTemplate>();
                // An entry with a template is used only through its CurrentlyMappedTarget. If that
                // target is null, the search moves on to the next entry instead of returning the
                // template's own selectable.
                if (navigationMappingTemplate != null)
                {
                    if (navigationMappingTemplate.CurrentlyMappedTarget != null)
                    {
                        return navigationMappingTemplate.CurrentlyMappedTarget;
                    }
                }
                else
                {
                    return selectable;
                }
            }
        }
        // Null signals that no override applies, which lets each FindSelectableOn method fall back
        // to the base navigation.
        return null;
    }
    public override Selectable FindSelectableOnDown()
    {
        return _getFirstAvailableFromList(Down) ?? base.FindSelectableOnDown();
    }
    public override Selectable FindSelectableOnLeft()
    {
        return _getFirstAvailableFromList(Left) ?? base.FindSelectableOnLeft();
    }
    public override Selectable FindSelectableOnUp()
    {
        return _getFirstAvailableFromList(Up) ?? base.FindSelectableOnUp();
    }
    public override Selectable FindSelectableOnRight()
    {
        return _getFirstAvailableFromList(Right) ?? base.FindSelectableOnRight();
    }
    /// <summary>
    /// Appends to the existing lists without removing duplicates. A null argument leaves that
    /// direction unchanged.
    /// </summary>
    public void AddNavigationMapping(List<Selectable> down, List<Selectable> left, List<Selectable> up, List<Selectable> right)
    {
        if (down != null)
        {
            Down.AddRange(down);
        }
        if (left != null)
        {
            Left.AddRange(left);
        }
        if (up != null)
        {
            Up.AddRange(up);
        }
        if (right != null)
        {
            Right.AddRange(right);
        }
    }
    public InputMappingTag MappingTag
    {
        get { return _mappingTag; }
    }
}
