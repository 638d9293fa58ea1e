using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// The environment suit system: a simple system whose level opens the expedition's equipment
    /// slots, and which is inactive while the suit is away on an expedition.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Systems/Suit Data")]
    public class SuitData : SimpleSystem
    {
        private const string PREFIX = "system_suit";

        public StaticSimpleData StaticData => _staticData;

        public RuntimeSimpleData RuntimeData => _runtimeData;

        /// <summary>
        /// The suit's level is the system's level.
        /// </summary>
        public int SuitLevel => _runtimeData.SystemLevel;

        public override string GuidPrefix => PREFIX;
    }
}
