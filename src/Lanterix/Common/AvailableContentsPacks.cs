/*
 * Stores a list of content packs as a Unity asset that can be created from the editor menu.
 * AddEntry either replaces the first pack with the same name or refuses a second pack with that
 * name, depending on its flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
  [CreateAssetMenu(menuName = "60 Lanterix!/New Available Content")]
  public class AvailableContentsPacks : ScriptableObject
  {
    [SerializeField]
    private List<ContentPack> _contentPacks = new List<ContentPack>();

    public List<ContentPack> ContentPacks { get { return _contentPacks; } }

    public AvailableContentsPacks()
    {

    }

    /// <summary>
    /// With overrideEntry set, the first pack with a matching Name is removed if there is one, and
    /// the new pack is appended at the end. Otherwise a matching name throws UnityException and the
    /// list is left unchanged.
    /// </summary>
    public void AddEntry(ContentPack contentPack, bool overrideEntry = false)
    {
      if (overrideEntry)
      {
        if(RemovePack(contentPack.Name))
        {
          Debug.Log(string.Format("Successfully removed {0} from list of Contents.", contentPack.Name));
        }
      }
      else
      {
        if(DoesContainPack(contentPack.Name))
        {
          throw new UnityException(string.Format("There already is an entry {0} in {1} object.", contentPack.Name, name));
        }
      }
      
      _contentPacks.Add(contentPack);
    }

    /// <summary>
    /// Case-sensitive linear scan by Name that stops at the first match.
    /// </summary>
    private bool DoesContainPack(string gameContentPackName)
    {
      for(int i = 0; i < _contentPacks.Count; i++)
      {
        if(_contentPacks[i].Name.Equals(gameContentPackName))
        {
          return true;
        }
      }
      return false;
    }

    private bool RemovePack(string gameContentPackName)
    {
      if(_contentPacks == null)
      {
        return false;
      }
      for(int i = 0; i < _contentPacks.Count; i++)
      {
        if(_contentPacks[i].Name.Equals(gameContentPackName))
        {
          _contentPacks.Remove(_contentPacks[i]);
          return true;
        }
      }
      return false;
    }
  }
}
