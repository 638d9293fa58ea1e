using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// Remedium static data. <br/>
  /// Object contains all read-only data for Remedium's logic.
  /// </summary>
  [System.Serializable]
  public class RemediumStaticData : IItemStaticData {
    /// <summary>
    /// Each list is filled in the Inspector and only read through the getters below. The getters
    /// hand out the stored list itself, so callers that change it change this data too.
    /// </summary>
    [SerializeField]
    private List<InfluencesList> _influencesLevel;
    [SerializeField]
    private List<CharacterStatus> _addStatuses;
    [SerializeField]
    private List<CharacterStatus> _removeStatuses;

    /// <summary>
    /// Gets the influences level.
    /// </summary>
    /// <value>The influences level.</value>
    public List<InfluencesList> InfluencesLevel {
      get {
        return _influencesLevel;
      }
    }
    /// <summary>
    /// Gets the statuses that remedium should add.
    /// </summary>
    /// <value>The add statuses.</value>
    public List<CharacterStatus> AddStatuses {
      get {
        return _addStatuses;
      }
    }
    /// <summary>
    /// Gets the statuses that remedium should remove.
    /// </summary>
    /// <value>The remove statuses.</value>
    public List<CharacterStatus> RemoveStatuses {
      get {
        return _removeStatuses;
      }
    }
  }

}
