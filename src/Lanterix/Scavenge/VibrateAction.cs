/*
 * Event action that rumbles the controller last used by the firing actor's player. Missing args,
 * Actor or Player are logged at normal log level and skip the vibration. Only a last active
 * controller that is a Rewired Joystick with vibration support is vibrated.
 */
using System;
using UnityEngine;
using RG.Lanterix.Scavenge;
using Rewired;

namespace RG.Lanterix.Scavenge
{
  [Serializable]
  public class VibrationSetting
  {
    public float MotorSpeed;
    public float Duration;
  }

  public class VibrateAction : EventAction
  {
    public VibrationSetting VibrationSetting;

    protected override void Act(EventActionArgs args = null)
    {
      if (args == null)
      {
        Debug.LogFormat("VibrateAction args are null");
        return;
      }

      if (args.Actor == null)
      {
        Debug.LogFormat("VibrateAction args.Actor is null");
        return;
      }

      if (args.Actor.Player == null)
      {
        Debug.LogFormat("VibrateAction args.Actor.Player is null");
        return;
      }
      Vibrate(VibrationSetting, args.Actor.Player);
    }

    private void Vibrate(VibrationSetting setting, Player player)
    {
      var controller = player.controllers.GetLastActiveController();

      if (controller == null)
      {
        return;
      }

      var joystick = controller as Joystick;

      if (joystick != null)
      {
        Vibrate(setting, joystick);
      }
    }

    private void Vibrate(VibrationSetting setting, Joystick item)
    {
      if (item.supportsVibration)
      {
        float speed = setting.MotorSpeed;
        float motorSpeed = 0f;

        // Finds the strongest level that any motor is already running at.
        for (int i = 0, count = item.vibrationMotorCount; i < count; i++)
        {
          float val = item.GetVibration(i);
          if (val > motorSpeed)
          {
            motorSpeed = val;
          }
        }

        // Only a stronger request replaces the current rumble: with a motor at 0.8, a 0.5 setting
        // does nothing, while at 0.2 every motor runs at 0.5 for Duration.
        if (motorSpeed < speed)
        {
          for (int i = 0; i < item.vibrationMotorCount; i++)
          {
            item.SetVibration(i, speed, setting.Duration, false);
          }
        }
      }
    }
  }
}
