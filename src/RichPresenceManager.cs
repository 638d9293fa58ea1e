using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class RichPresenceManager
{
    [SerializeField]
    private List<RichPresence> richPresences = new List<RichPresence>();



    public void SetRichStatus(RichPresenceStatus statusId) //will be callable from any other scripts
    {

    }
}

/// <summary>
/// Data Template For Localization
/// </summary>
[Serializable]
class RichPresence
{

    public RichPresenceStatus richPresenceId;
    public string defaultPresence;
    [SerializeField]
    public RichPresenceLocales[] locales;
}
[Serializable]
class RichPresenceLocales
{
    public string localesId;
    public string localesPresence;
}
