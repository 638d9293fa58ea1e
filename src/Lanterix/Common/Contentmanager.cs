/*
 * Loads and unloads sprite atlases from asset bundles for the survival, common, scavenge and menu
 * content packs, and lets other code look up sprites by name across all of them. The pack settings
 * come from an AvailableContentsPacks asset chosen by the running platform. Each Load coroutine
 * finds its pack by a fixed name, requests each listed atlas through StorageManager with the
 * configured variant, and appends the results to a static list for that group. Each Unload
 * coroutine asks StorageManager to unload a scene's bundles and then clears the matching list.
 * Because the lists are static, GetSprite needs no instance.
 */
#region Using Directives

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.U2D;
using RG.Lanterix.Survival;

#endregion // Using Directives

namespace RG.Lanterix.Common
{
  public class ContentManager : MonoBehaviour
  {
    // static to prevent multiple instances of mono behaviours
    #region Fields

    private static List<SpriteAtlas> _loadedSurvivalSpriteAtlases = new List<SpriteAtlas>();
    /// <summary>
    /// These lists are replaced by the Load coroutines and cleared by the Unload coroutines, and
    /// GetSprite searches them in declaration order.
    /// </summary>
    private static List<SpriteAtlas> _loadedCommonSpriteAtlases = new List<SpriteAtlas>();
    private static List<SpriteAtlas> _loadedScavangeAtlases = new List<SpriteAtlas>();
    private static List<SpriteAtlas> _loadedMenuAtlases = new List<SpriteAtlas>();
    /// <summary>
    /// GetSprite checks this dictionary before it searches any atlas.
    /// </summary>
    private static Dictionary<string, Sprite> _requestedSprites = new Dictionary<string, Sprite>();

    [SerializeField, Tooltip("Reference to Scriptable Object containing current data what to load in scenes."), FormerlySerializedAs("_availableContent")]
    private AvailableContentsPacks _availableContentWin;

    [SerializeField, Tooltip("Reference to Scriptable Object containing current data what to load in scenes.")]
    private AvailableContentsPacks _availableContentOsx;

    [SerializeField, Tooltip("Reference to Scriptable Object containing current data what to load in scenes.")]
    private AvailableContentsPacks _availableContentNX;

    /// <summary>
    /// Picks the asset by Application.platform. The OSX editor and player use the OSX asset, and
    /// the Windows editor and player use the Windows asset. Every other platform throws
    /// UnityException, so any loader run there fails on its first access.
    /// </summary>
    private AvailableContentsPacks _availableContent
    {
      get
      {
        switch(Application.platform)
        {
          case RuntimePlatform.OSXEditor:
          case RuntimePlatform.OSXPlayer:
            return _availableContentOsx;
          case RuntimePlatform.WindowsEditor:
          case RuntimePlatform.WindowsPlayer:
            return _availableContentWin;
          default:
            throw new UnityException("Unsupported platforms for Asset Bundles!");
        }
      }
    }

    private List<Deck> _decks;

    /// <summary>
    /// Passed to GetNameWithVariant for every atlas request, so all groups load the same variant.
    /// </summary>
    [SerializeField, Tooltip("What variants of asset bundles should be loaded.")]
    private string _spriteAtlasVariant = string.Empty;

    #endregion // Fields

    /// <summary>
    /// Null until LoadSurvivalAssetBundles first runs, which resets it to an empty list.
    /// </summary>
    public List<Deck> Decks
    {
      get
      {
        return _decks;
      }
    }

    /// <summary>
    /// Replaces the survival list with an empty one and loads the atlases of each enabled pack
    /// named exactly "Survival". Unlike the other loaders, it keeps scanning after a match and does
    /// not throw when no pack is found, which leaves the list empty.
    /// </summary>
    public IEnumerator LoadSurvivalAssetBundles()
    {
      _decks = new List<Deck>();
      _loadedSurvivalSpriteAtlases = new List<SpriteAtlas>();
      for(int i = 0; i < _availableContent.ContentPacks.Count; i++)
      {
        if(_availableContent.ContentPacks[i].Name != "Survival")
        {
          continue;
        }
        if (!_availableContent.ContentPacks[i].Enabled)
        {
          continue;
        }

        // for each sprite atlas
        yield return LoadSpriteAtlases(_availableContent.ContentPacks[i].SpriteAtlases);
      }

      // Waits one more frame before the coroutine ends.
      yield return null;
    }

    /// <summary>
    /// Waits for the unload request for the "Survival" scene to finish before clearing the list, so
    /// GetSprite keeps finding survival sprites until the unload completes.
    /// </summary>
    public IEnumerator UnloadSurvivalAssetBundles()
    {
      // unload asset bundle for survival
      UnloadRequest unloadRequest = StorageManager.CreateUnloadSceneBundlesRequest("Survival", false, true);
      yield return unloadRequest.StartRequest();
      
      // clear loaded atlases
      _loadedSurvivalSpriteAtlases?.Clear();
    }

    /// <summary>
    /// Requests the listed atlases one at a time, waiting on each before starting the next, and
    /// appends every returned atlas to the survival list. A null list fails at Count.
    /// </summary>
    private IEnumerator LoadSpriteAtlases(List<AssetBundleData> spriteAtlases)
    {
      for(int i = 0; i < spriteAtlases.Count; i++)
      {
        LoadAssetsRequest<SpriteAtlas> loadRequest = StorageManager.CreateLoadAssetsRequest<SpriteAtlas>(spriteAtlases[i].GetFullDirectoryPath(), spriteAtlases[i].GetNameWithVariant(_spriteAtlasVariant));
        // The yield waits for the request to finish, so AllAssets is read only after loading has
        // finished.
        yield return loadRequest.StartRequest();
        for(int j = 0; j < loadRequest.AllAssets.Length; j++)
        {
          _loadedSurvivalSpriteAtlases.Add(loadRequest.AllAssets[j]);
        }
      }
    }

    /// <summary>
    /// Rebuilds the common list from the first enabled pack named "Common". A disabled pack with
    /// that name is skipped and the search continues.
    /// </summary>
    public IEnumerator LoadCommonAsset()
    {
      // Iterate through available content and load the enabled
      // package based on settings from Scriptable Object
      _loadedCommonSpriteAtlases = new List<SpriteAtlas>();
      // load common asset bundle
      bool loadedCommonContent = false;
      for (int i = 0; i < _availableContent.ContentPacks.Count; i++)
      {
        if (_availableContent.ContentPacks[i].Name != "Common")
        {
          continue;
        }
        if (_availableContent.ContentPacks[i].Enabled)
        {
          // for each sprite atlas
          for (int j = 0; j < _availableContent.ContentPacks[i].SpriteAtlases.Count; j++)
          {
            LoadAssetsRequest<SpriteAtlas> loadRequest = StorageManager.CreateLoadAssetsRequest<SpriteAtlas>(_availableContent.ContentPacks[i].SpriteAtlases[j].GetFullDirectoryPath(), _availableContent.ContentPacks[i].SpriteAtlases[j].GetNameWithVariant(_spriteAtlasVariant));
            yield return loadRequest.StartRequest();
            for (int k = 0; k < loadRequest.AllAssets.Length; k++)
            {
              _loadedCommonSpriteAtlases.Add(loadRequest.AllAssets[k]);
            }
          }
          loadedCommonContent = true;
          // Stops at the first enabled match, so later packs with the same name are never loaded.
          break;
        }
      }

      if (!loadedCommonContent)
      {
        // Thrown from inside the coroutine after the list has already been reset to empty. It
        // surfaces in whoever is iterating this coroutine.
        throw new UnityException("Common conent was not loaded! Check if Content \"Common\" exists in available content packs.");
      }

      yield return null;
    }

    /// <summary>
    /// Same pattern as LoadCommonAsset, applied to the first enabled pack named "Scavenge" and
    /// filling the scavenge list.
    /// </summary>
    public IEnumerator LoadScavangeAssets()
    {
      // Iterate through available content and load the enabled
      // package based on settings from Scriptable Object
      _loadedScavangeAtlases = new List<SpriteAtlas>();
      // load scavenge asset bundle
      bool loadedContent = false;
      for (int i = 0; i < _availableContent.ContentPacks.Count; i++)
      {
        if (_availableContent.ContentPacks[i].Name != "Scavenge")
        {
          continue;
        }
        if (_availableContent.ContentPacks[i].Enabled)
        {
          // for each sprite atlas
          for (int j = 0; j < _availableContent.ContentPacks[i].SpriteAtlases.Count; j++)
          {
            LoadAssetsRequest<SpriteAtlas> loadRequest = StorageManager.CreateLoadAssetsRequest<SpriteAtlas>(_availableContent.ContentPacks[i].SpriteAtlases[j].GetFullDirectoryPath(), _availableContent.ContentPacks[i].SpriteAtlases[j].GetNameWithVariant(_spriteAtlasVariant));
            yield return loadRequest.StartRequest();
            for (int k = 0; k < loadRequest.AllAssets.Length; k++)
            {
              _loadedScavangeAtlases.Add(loadRequest.AllAssets[k]);
            }
          }
          loadedContent = true;
          // Only the first enabled "Scavenge" pack is loaded.
          break;
        }
      }

      if (!loadedContent)
      {
        // Reached both when no "Scavenge" pack exists and when every pack with that name is
        // disabled.
        throw new UnityException("Scavenge conent was not loaded! Check if Content \"Scavenge\" exists in available content packs.");
      }

      yield return null;
    }

    /// <summary>
    /// Unloads the bundles of "Scavenge_start", the same string as GameManager's default scavenge
    /// scene name, and then clears the scavenge list.
    /// </summary>
    public IEnumerator UnloadScavangeAssetBundles()
    {
      // unload asset bundle for scavenge
      UnloadRequest unloadRequest = StorageManager.CreateUnloadSceneBundlesRequest("Scavenge_start", false, true);
      yield return unloadRequest.StartRequest();

      // clear loaded atlases
      _loadedScavangeAtlases?.Clear();
    }

    /// <summary>
    /// Same pattern as LoadCommonAsset, applied to the first enabled pack named "Menu" and filling
    /// the menu list.
    /// </summary>
    public IEnumerator LoadMenuAssets()
    {
      // Iterate through available content and load the enabled
      // package based on settings from Scriptable Object
      _loadedMenuAtlases = new List<SpriteAtlas>();
      // load menu asset bundle
      bool loadedContent = false;
      for (int i = 0; i < _availableContent.ContentPacks.Count; i++)
      {
        if (_availableContent.ContentPacks[i].Name != "Menu")
        {
          continue;
        }
        if (_availableContent.ContentPacks[i].Enabled)
        {
          // for each sprite atlas
          for (int j = 0; j < _availableContent.ContentPacks[i].SpriteAtlases.Count; j++)
          {
            LoadAssetsRequest<SpriteAtlas> loadRequest = StorageManager.CreateLoadAssetsRequest<SpriteAtlas>(_availableContent.ContentPacks[i].SpriteAtlases[j].GetFullDirectoryPath(), _availableContent.ContentPacks[i].SpriteAtlases[j].GetNameWithVariant(_spriteAtlasVariant));
            yield return loadRequest.StartRequest();
            for (int k = 0; k < loadRequest.AllAssets.Length; k++)
            {
              _loadedMenuAtlases.Add(loadRequest.AllAssets[k]);
            }
          }
          loadedContent = true;
          break;
        }
      }

      if (!loadedContent)
      {
        // Reached both when no "Menu" pack exists and when every pack with that name is disabled.
        throw new UnityException("Menu conent was not loaded! Check if Content \"Menu\" exists in available content packs.");
      }

      yield return null;
    }

    /// <summary>
    /// Waits for the "Menu" scene bundles to unload before clearing the menu list.
    /// </summary>
    public IEnumerator UnloadMenuAssetBundles()
    {
      // unload asset bundle for menu
      UnloadRequest unloadRequest = StorageManager.CreateUnloadSceneBundlesRequest("Menu", false, true);
      yield return unloadRequest.StartRequest();

      // clear loaded atlases
      _loadedMenuAtlases?.Clear();
    }

    /// <summary>
    /// Checks the dictionary first, then the survival, common, scavenge and menu atlases in that
    /// order, and returns the first non-null hit. If no atlas holds the sprite, it returns null.
    /// When two groups hold the same name, the earlier group wins: a sprite "X" present in both a
    /// common and a menu atlas is taken from the common one. A null name throws in ContainsKey.
    /// </summary>
    public static Sprite GetSprite(string name)
    {
      if(_requestedSprites.ContainsKey(name))
      {
        return _requestedSprites[name];
      }

      for(int i = 0; i < _loadedSurvivalSpriteAtlases.Count; i++)
      {
        Sprite sprite = _loadedSurvivalSpriteAtlases[i].GetSprite(name);
        if(sprite != null)
        {
          return sprite;
        }
      }

      for (int i = 0; i < _loadedCommonSpriteAtlases.Count; i++)
      {
        Sprite sprite = _loadedCommonSpriteAtlases[i].GetSprite(name);
        if (sprite != null)
        {
          return sprite;
        }
      }

      for (int i = 0; i < _loadedScavangeAtlases.Count; i++)
      {
        Sprite sprite = _loadedScavangeAtlases[i].GetSprite(name);
        if (sprite != null)
        {
          return sprite;
        }
      }

      for (int i = 0; i < _loadedMenuAtlases.Count; i++)
      {
        Sprite sprite = _loadedMenuAtlases[i].GetSprite(name);
        if (sprite != null)
        {
          return sprite;
        }
      }

      return null;
    }
  }
}
