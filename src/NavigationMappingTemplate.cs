/*
 * Holds per-tag navigation lists, which are kept the same length as MappingCount in the editor,
 * plus a current redirect target that NavigationOverrideButton follows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class NavigationMappingTemplate : MonoBehaviour {
    private Selectable _currentlyMappedTarget;
    public int MappingCount = 0;

    [HideInInspector]
    public List<NavigationMappingEntry> Mappings = new List<NavigationMappingEntry>();

    /// <summary>
    /// For example, MappingCount 3 with 5 entries removes the last two. A negative count empties
    /// the list and stops at zero.
    /// </summary>
    private void OnValidate() {
        if (Mappings.Count != MappingCount) {
            if (MappingCount > Mappings.Count) {
                var mappingsToAdd = MappingCount - Mappings.Count;
                for (int i = 0; i < mappingsToAdd; i++) {
                    Mappings.Add(new NavigationMappingEntry());
                }
            } else if (MappingCount < Mappings.Count) {
                var mappingsToRemove = Mappings.Count - MappingCount;
                for (int i = 0; i < mappingsToRemove; i++) {
                    if (Mappings.Count > 0) {
                        Mappings.RemoveAt(Mappings.Count - 1);
                    } else {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose tag is the same asset, or null for a null tag or no match.
    /// </summary>
    public NavigationMappingEntry GetNavigationMappingEntry(InputMappingTag tag) {
        if (tag != null && Mappings != null && Mappings.Count > 0) {
            for (int i = 0; i < Mappings.Count; i++) {
                if (Mappings[i].Tag == tag) {
                    return Mappings[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// When set, NavigationOverrideButton navigates here instead of to this object.
    /// </summary>
    public Selectable CurrentlyMappedTarget {
        get {
            return _currentlyMappedTarget;
        }
        set {
            _currentlyMappedTarget = value;
        }
    }

    [System.Serializable]
    public class NavigationMappingEntry {
        [SerializeField]
        public InputMappingTag Tag;

        [HideInInspector]
        public List<Selectable> Down;

        [HideInInspector]
        public List<Selectable> Left;

        [HideInInspector]
        public List<Selectable> Up;

        [HideInInspector]
        public List<Selectable> Right;
    }
}
