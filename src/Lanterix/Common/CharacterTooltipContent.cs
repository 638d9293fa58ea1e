using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Tooltip content for one character: CharacterTooltipContentHandler shows its name and the
    /// statuses it has.
    /// </summary>
    public class CharacterTooltipContent : TooltipContent
    {
        [Tooltip("Reference to character scriptable object.")]
        [SerializeField]
        private Character _character = default;

        public Character Character => _character;

        /// <summary>
        /// Valid only while a character is set.
        /// </summary>
        public override bool IsValid()
        {
            return _character != null;
        }
    }
}
