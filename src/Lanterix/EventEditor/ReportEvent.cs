/*
 * Single-step report event. The phase stays at REPORT, so once it is there, every Run skips the
 * begin steps and executes EE_OnReportNode again. The event never finishes.
 */
using RG.Core.Base;
using UnityEngine;
using NodeEditorFramework;


namespace RG.Lanterix.EventEditor
{
    [NodeCanvasType("Event Editor/Report Event", "Create new Report Event",
        "New Report Event", "Create new Report Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Report Event")]
    public class ReportEvent : LanterixEvent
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
