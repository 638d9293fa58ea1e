/*
 * Toggle with the same per-direction navigation overrides as NavigationOverrideSlider, plus a
 * switch that blocks click and submit input. For each direction it picks the first enabled, active
 * and interactable entry from a list, redirecting through a NavigationMappingTemplate's current
 * target where one is attached. If no entry qualifies, it uses Unity's own navigation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class NavigationOverrideToggle : Toggle, INavigationMappable
{
    [SerializeField]
    InputMappingTag _mappingTag = null;
    [HideInInspector] public List<Selectable> Down;
    [HideInInspector] public List<Selectable> Left;
    [HideInInspector] public List<Selectable> Up;
    [HideInInspector] public List<Selectable> Right;

    /// <summary>
    /// While this is false, pointer clicks and submit do nothing, so the user cannot change isOn
    /// through these inputs.
    /// </summary>
    public bool Togglable;
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!Togglable)
        {
            return;
        }

        // Only this base call changes the toggle's state in response to a click.
        base.OnPointerClick(eventData);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        if (!Togglable)
        {
            return;
        }

        // Only this base call changes the toggle's state in response to submit.
        base.OnSubmit(eventData);
    }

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
                // A template entry is only used through its CurrentlyMappedTarget. If that target
                // is null, the search continues with the next entry.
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
        // Null makes each FindSelectableOn method fall back to the base navigation for that
        // direction.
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
    /// Appends targets without removing duplicates, so the earliest added usable entry keeps
    /// priority. A null argument skips that direction.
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
