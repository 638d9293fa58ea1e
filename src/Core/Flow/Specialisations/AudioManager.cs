/*
 * Empty manager that joins the singleton base, typed on itself, and IManager; it adds no members.
 */
using RG.Core.Base;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public class AudioManager : RGMonoBehaviourSingleton<AudioManager>, IManager
    {
    }
}
