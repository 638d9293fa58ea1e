/*
 * Event action that switches both the Cinemachine post-FX component and the post-processing
 * behaviour to ToProfile, keeping them on one profile; both references must be assigned.
 */
using Cinemachine.PostFX;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace RG.Lanterix.Scavenge
{
  public class SwapPostProcessAction : EventAction
  {
    public CinemachinePostFX CinemachinePostFX;
    public PostProcessingBehaviour PostProcessingBehaviour;
    public PostProcessingProfile ToProfile;

    protected override void Act(EventActionArgs args = null)
    {
      CinemachinePostFX.m_Profile = ToProfile;
      PostProcessingBehaviour.profile = ToProfile;
    }
  }
}
