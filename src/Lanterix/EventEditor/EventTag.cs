/*
 * Empty scriptable asset type; each created asset serves as a separate tag.
 */
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "NewEventTag", menuName = "60 Lanterix!/Event Editor/New Event Tag")]
    public class EventTag : RG.Core.Base.RGScriptableObject
    {
        
    }
}
