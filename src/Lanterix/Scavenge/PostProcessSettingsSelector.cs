/*
 * On Awake, finds the level named after the current quality level and assigns its profile to both
 * the post-processing behaviour and the Cinemachine PostFX component. With no match, both keep
 * their profiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  [Serializable]
  public class PostProcessSettingsLevel
  {
    public string Name;
    public UnityEngine.PostProcessing.PostProcessingProfile Profile;
  }

  public class PostProcessSettingsSelector : MonoBehaviour
  {
    public List<PostProcessSettingsLevel> Levels = new List<PostProcessSettingsLevel>();
    public UnityEngine.PostProcessing.PostProcessingBehaviour PostProcessingBehaviour;
    public Cinemachine.PostFX.CinemachinePostFX CinemachinePostFX;

    void Awake()
    {
      // Exact, case-sensitive name match; the first matching level wins.
      var level = Levels.Find(l => l.Name == QualitySettings.names[QualitySettings.GetQualityLevel()]);
      if (level == null)
      {
        return;
      }

      PostProcessingBehaviour.profile = level.Profile;
      CinemachinePostFX.m_Profile = level.Profile;
    }
  }
}
