/*
 * ScriptableObject holding a build name and a four-part version number.
 */
using UnityEngine;

namespace RG.Core.GameVersion
{
    public class GameVersion : ScriptableObject
    {
        public int Major;
        public int Minor;
        public int Build;
        public int Patch;
        public string BuildName;

        public override string ToString()
        {
            return BuildName + System.Environment.NewLine + "ver. " + Major + "." + Minor + "." + Build + "." + Patch;
        }
    }
}
