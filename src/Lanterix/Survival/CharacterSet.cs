/*
 * An asset holding an ordered array of characters. It offers lookups by position, by identifier
 * and by reference, plus a search for the captain through each character's runtime data.
 */
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Characters/New Character Set", fileName = "New Character Set")]
    [System.Serializable]
    public class CharacterSet : RGScriptableObject
    {
        [SerializeField]
        private Character[] _characters;
        public Character[] AllCharacters { get { return _characters; } }

        public Character GetCharacter(int index)
        {
            // Negative or too-large indexes, and a missing array, give null instead of throwing.
            return (_characters != null && index >= 0 && index < _characters.Length) ? _characters[index] : null;
        }
        public Character GetCharacter(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                for (int i = 0; i < _characters.Length; i++)
                {
                    if (_characters[i].Equals(id))
                    {
                        return _characters[i];
                    }
                }
            }
            return null;
        }
        public int GetCharacterId(Character character)
        {
            // Compares with == and returns the first matching array position, usable with
            // GetCharacter(int), or -1 when the character is absent.
            for (int i = 0; i < _characters.Length; i++)
            {
                if (_characters[i] == character)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the first character whose runtime data marks it as captain. When none does, it
        /// logs a warning and returns null.
        /// </summary>
        public Character GetCaptain()
        {
            foreach (Character c in _characters)
            {
                if (c.RuntimeData.IsCaptain)
                {
                    return c;
                }
            }
            Debug.LogWarning("Character list is empty!");
            return null;
        }

        public int Count { get { return _characters == null ? 0 : _characters.Length; } }
    }
}
