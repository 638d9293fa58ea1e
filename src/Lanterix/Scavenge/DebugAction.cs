/*
 * Event action that writes Message, the actor's Name and the object's name to the Unity console as
 * three colon-separated fields, at the log level picked by DebugMessageType.
 */
using System;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class DebugAction : EventAction
  {
    public string Message;
    string _format = "{0} : {1} : {2}";

    public DebugMessageType DebugMessageType;

    protected override void Act(EventActionArgs args = null)
    {
      // Each name stays empty when args, its Actor or its Object is null, so the format always
      // receives three arguments.
      string eaName = string.Empty, goName = string.Empty;

      if (args != null)
      {
        if (args.Actor != null)
        {
          eaName = args.Actor.Name;
        }

        if (args.Object != null)
        {
          goName = args.Object.name;
        }
      }

      // A DebugMessageType value other than these three logs nothing.
      switch (DebugMessageType)
      {
        case DebugMessageType.Log:
          Debug.LogFormat(_format, Message, eaName, goName);
          break;
        case DebugMessageType.Warning:
          Debug.LogWarningFormat(_format, Message, eaName, goName);
          break;
        case DebugMessageType.Error:
          Debug.LogErrorFormat(_format, Message, eaName, goName);
          break;
      }
    }

  }

}
