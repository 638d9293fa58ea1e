/*
 * Tag asset whose identity, string form and hash all come from the inherited Guid. Two instances
 * with the same Guid therefore match in the List.Contains and Remove calls that TooltipTagData and
 * TooltipController use. Id also returns Guid, which is what GetTagById matches against.
 */
using UnityEngine;
using RG.Core.Base;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// A tag that can determine what tooltips show and don't show.
    /// </summary>
    [CreateAssetMenu(fileName = "New Tooltip Tag", menuName = "60 Lanterix!/Tooltips/New Tooltip Tag")]
    public class TooltipTag : RGScriptableObject
    {
        [HideInInspector]
        [SerializeField]
        private string _id = null;

        [SerializeField]
        private string _name = null;

        public string Id => Guid;
        public string Name => _name;
        
        public override string ToString()
        {
            return Guid;
        }
        /// <summary>
        /// Equality by Guid, paired with the Guid-based GetHashCode below, keeps equal tags hashing
        /// the same.
        /// </summary>
        public override bool Equals(object other)
        {
            if(other is TooltipTag)
            {
                return Guid.Equals((other as TooltipTag).Guid);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }
    }
}
