/*
 * Single-step system event that is pinned to REPORT. After the first run, each Run only executes
 * EE_OnReportNode again, and the event never reaches FINISHED.
 */
using RG.Core.Base;
using UnityEngine;
using NodeEditorFramework;

namespace RG.Lanterix.EventEditor
{
    [NodeCanvasType("Event Editor/System Event", "Create new System Event",
        "New System Event", "Create new System Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New System Event")]
    public class SystemEvent : LanterixEvent
    {
        protected override void SetInitialPhase()
        {
            CurrentPhase = ELanterixEventPhase.REPORT;
        }

        protected override void UpdateCurrentPhase()
        {
            CurrentPhase = ELanterixEventPhase.REPORT;
        }
        
        protected override void Execute()
        {
            ExecuteNode("EE_OnReportNode");
        }

        public override void ResetData()
        {
            CurrentPhase = ELanterixEventPhase.REPORT;
        }
    }
}
