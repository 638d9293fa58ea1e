/*
 * Describes where an asset bundle lives and what it is called. The full directory path is built
 * from a base directory plus a relative path, using forward slashes. When the bundle has variants,
 * the plain name is blocked and each name is built as "name.variant".
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    [System.Serializable]
    public class AssetBundleData
    {
        [SerializeField] private string _name = string.Empty;
        public bool StreamingAssets = true;
        public string DirectoryPath = string.Empty;
        public string RelativePath = string.Empty;
        /// <summary>
        /// When this list has entries, the Name getter throws and GetNameWithVariant must be used.
        /// </summary>
        public List<string> Variants;

        public string Name
        {
            get
            {
                // A null or empty list lets the plain name through.
                if (Variants != null && Variants.Count > 0)
                {
                    throw new UnityException("This bundle has variants so you can't use name directly. Use GetNameWithVariant() instead.");
                }

                return _name;
            }
 
            set { _name = value; }
        }

        public string GetFullDirectoryPath()
        {
            // Overwrites the stored DirectoryPath with the streaming assets path, so that value
            // persists in the field after the call.
            if (StreamingAssets)
            {
                DirectoryPath = Application.streamingAssetsPath;
            }

            string fullPath = DirectoryPath + RelativePath;
            // Backslashes become forward slashes. For example, "C:\Data" plus "\bundles" gives
            // "C:/Data/bundles".
            return fullPath.Replace('\\', '/');
        }

        public string GetNameWithVariant(string variant)
        {
            // With no variant list at all, the bare name is returned and the variant argument is
            // ignored.
            if (Variants == null)
            {
                return _name;
            }

            // An unknown variant only logs a warning, and the "name.variant" string is still
            // returned. An empty list also takes this path.
            if (!Variants.Contains(variant))
            {
                Debug.LogWarning(string.Format("There is no variant {0} for bundle {1}. Available variants: {2}", variant, _name, GetVariantsList()));
            }

            return string.Format("{0}.{1}", _name, variant);
        }

        /// <summary>
        /// Joins the variants with ", ", giving for example "hd, sd". Returns an empty string when
        /// there are none.
        /// </summary>
        private string GetVariantsList()
        {
            if (Variants == null || Variants.Count == 0) { return string.Empty; }

            string variants = Variants[0];
            for (int i = 1; i < Variants.Count; ++i)
            {
                variants += string.Format(", {0}", Variants[i]);
            }

            return variants;
        }
    }
}
