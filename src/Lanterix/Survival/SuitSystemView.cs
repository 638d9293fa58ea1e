using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// The environment suit on the systems view. It is shown while the suit is on board, that is
    /// while its system is active; ArmorVisibility shows the armor icons to match.
    /// </summary>
    public class SuitSystemView : SystemView
    {
        [SerializeField]
        private SuitData _suitData = null;

        public override bool Visible => _suitData.RuntimeData.IsActive;

        public override int SystemLevel => _suitData.SuitLevel;

        public override int MaxSystemLevel => _suitData.StaticData.MaxLevel;

        /// <summary>
        /// Red while the suit is away or the game should end, green while it is on board.
        /// </summary>
        public override Lamps.ELampState GetLampState
        {
            get
            {
                if (!_suitData.RuntimeData.IsActive || EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame)
                {
                    return Lamps.ELampState.RED;
                }

                return Lamps.ELampState.GREEN;
            }
        }
    }
}
