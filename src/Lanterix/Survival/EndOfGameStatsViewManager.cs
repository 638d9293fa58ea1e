/*
 * Fills the end-of-game statistics once on awake: the day count comes from the survival data, and
 * up to STAT_COUNT name/value text pairs come from the current mission's stat set.
 */
using RG.Core.Base;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class EndOfGameStatsViewManager : RGMonoBehaviour
    {
        [SerializeField]
        private SurvivalData _survivalData;

        [Tooltip("This is the TextMeshProUGUI that will display the number of days the player played through.")]
        [SerializeField]
        private TextMeshProUGUI _dayCountValueText;
        [SerializeField]
        private bool _useDayCountValueText = true;

        [SerializeField]
        private TextMeshProUGUI[] _statNames = new TextMeshProUGUI[EndGameStatSet.STAT_COUNT];
        [SerializeField]
        private TextMeshProUGUI[] _statValues = new TextMeshProUGUI[EndGameStatSet.STAT_COUNT];

        protected override void CustomAwake()
        {
            // The day count is skipped when it is turned off or when no label is assigned.
            if (_useDayCountValueText && _dayCountValueText != null)
            {
                _dayCountValueText.text = string.Format("{0}", _survivalData.CurrentDay);
            }

            Mission mission = MissionManager.Instance.GetCurrentMission();

            for(int i = 0; i < EndGameStatSet.STAT_COUNT; i++)
            {
                // A slot is filled only when both its name and value labels exist; otherwise it is
                // left untouched.
                if (_statNames[i] != null && _statValues[i] != null)
                {
                    // Without a current mission, or without a stat at this index, both labels are
                    // set to empty.
                    if(mission != null && mission.StatSet.EndGameStats[i] != null)
                    {
                        _statNames[i].SetText(mission.StatSet.EndGameStats[i].StatName);
                        _statValues[i].SetText(mission.StatSet.EndGameStats[i].StatValue);
                    }
                    else
                    {
                        _statNames[i].SetText(string.Empty);
                        _statValues[i].SetText(string.Empty);
                    }
                }
            }
        }
    }
}
