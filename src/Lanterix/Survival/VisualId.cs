using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Names one visual a VisualsData slot can show. Compared by reference; its Guid is what a
    /// slot saves.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Visuals/Visual Id", fileName = "New Visual Id")]
    public class VisualId : RGScriptableObject
    {
        private const string VISUAL_ID_PREFIX = "visualId";

        public override string GuidPrefix => VISUAL_ID_PREFIX;
    }
}
