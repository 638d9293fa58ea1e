/*
 * Fills the Starlog stats panel from the current mission's stat set, once at Start and again on
 * each UpdateStatsDisplay call. Section headers and stat name/value labels are matched to the stat
 * set by index. When there is no mission, or a slot has no data, its labels are cleared to empty
 * text.
 */
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class StatsPanelController : StarlogPanelController
    {
        /// <summary>
        /// The update loops read these arrays up to STAT_COUNT and SECTION_COUNT, so each
        /// serialized array needs at least that many entries; individual entries may be left null.
        /// </summary>
        [SerializeField] TextMeshProUGUI[] _statNames = new TextMeshProUGUI[EndGameStatSet.STAT_COUNT];
        [SerializeField] TextMeshProUGUI[] _statValues = new TextMeshProUGUI[EndGameStatSet.STAT_COUNT];
        [SerializeField] TextMeshProUGUI[] _statSections = new TextMeshProUGUI[EndGameStatSet.SECTION_COUNT];

        public void Start()
        {
            UpdateStatsDisplay();
        }

        /// <summary>
        /// Sets statistic numbers corresponding to eachother on current Mission.
        /// </summary>
        public void UpdateStatsDisplay()
        {
            Mission mission = MissionManager.Instance.GetCurrentMission();

            for (int i = 0; i < EndGameStatSet.SECTION_COUNT; i++)
            {
                // An unassigned header label is skipped, so its slot is neither filled nor
                // cleared.
                if (_statSections[i] != null)
                {
                    if (mission != null && (string)mission.StatSet.SectionNames[i] != null && mission.StatSet.SectionNames[i].IsNullOrEmpty() == false)
                    {
                        _statSections[i].SetText((string)mission.StatSet.SectionNames[i]);
                    }
                    else
                    {
                        _statSections[i].SetText(string.Empty);
                    }
                }
            }

            for (int i = 0; i < EndGameStatSet.STAT_COUNT; i++)
            {
                // A stat is written only when both of its labels are assigned; for example, a null
                // value label at index 2 leaves the name label at index 2 untouched as well.
                if (_statNames[i] != null && _statValues[i] != null)
                {
                    if (mission != null && mission.StatSet.EndGameStats[i] != null)
                    {
                        _statNames[i].SetText((string)mission.StatSet.EndGameStats[i].StatName);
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
