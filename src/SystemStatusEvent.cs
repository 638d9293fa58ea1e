/*
 * Status event pinned to the REPORT phase like the other single-step events. Each Run executes
 * EE_OnStatusNode, and the event never reaches FINISHED.
 */
using RG.Core.Base;
using RG.Lanterix.EventEditor;
using UnityEngine;
using NodeEditorFramework;


[NodeCanvasType("Event Editor/Status Event", "Create new Status Event",
    "New Status Event", "Create new Status Event")]
[CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Status Event")]
public class SystemStatusEvent : LanterixEvent
{
    /// <summary>
    /// Parameter name for a character parameter, usable with GetCharacterParameterByName.
    /// </summary>
    public const string CHARACTER_STATUS_EVENT_PARAMETER_NAME = "StatusCharacter";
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
        ExecuteNode("EE_OnStatusNode");
    }

    public override void ResetData()
    {
        CurrentPhase = ELanterixEventPhase.REPORT;
    }
}
