/*
 * Serializable description of one content pack: a name, an enabled flag, and lists of asset bundle
 * entries for events, decks and sprite atlases.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
  [System.Serializable]
  public class ContentPack
  {
    [Tooltip("Is this content pack enabled in game.")]
    public bool Enabled;
    [Tooltip("Name of the content pack")]
    public string Name = string.Empty;
    [Tooltip("Events contained in these content pack.")]
    public List<AssetBundleData> Events;
    [Tooltip("Decks contained in these content pack.")]
    public List<AssetBundleData> Decks;
    [Tooltip("Sprite Atlases contained in this content pack.")]
    public List<AssetBundleData> SpriteAtlases;

    /// <summary>
    /// Sets only the name and the flag, so the three bundle lists stay null until they are
    /// assigned.
    /// </summary>
    public ContentPack(string name, bool enabled)
    {
      Name = name;
      Enabled = enabled;
    }
  }
}
