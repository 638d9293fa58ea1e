using RG.Core.Base;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// Resource object.
  /// </summary>
  [CreateAssetMenu (fileName = "New Resource", menuName = "60 Lanterix!/Crafting/New resource")]
  public class Resource : RGScriptableObject {
    [SerializeField]
    private string _id;
    /// <summary>
    /// This is a public field, unlike the other serialized members, so callers can read or replace
    /// it directly.
    /// </summary>
    public I2.Loc.LocalizedString Name;
    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private I2.Loc.LocalizedString _iconTerm;

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>The id.</value>
    public string ID {
      get {
        return _id;
      }
    }
    /// <summary>
    /// Gets the icon.
    /// </summary>
    /// <value>The icon.</value>
    public Sprite Icon {
      get {
        // A sprite that ContentManager returns under the same name takes priority over the
        // serialized one. The serialized sprite is only the fallback, so _icon must be assigned
        // for the name lookup to run.
        Sprite iconSprite = ContentManager.GetSprite ( _icon.name );
        if ( iconSprite != null )
          return iconSprite;

        return _icon;
      }
    }

    public I2.Loc.LocalizedString IconTerm {
      get {
        return _iconTerm;
      }
    }

    /// <summary>
    /// Compares the resource with another resource.
    /// </summary>
    /// <returns>True if resources are the same. False if not.</returns>
    /// <param name="res">Other resource.</param>
    public bool Equals ( Resource res ) {
      if ( res == null )
        return false;

      // Two resources are equal when their ids match, even if they are different assets. A null
      // argument gives false.
      return _id.Equals ( res._id );
    }
  }
}
