/*
 * Singleton behaviour that holds serialized references to two global integer variables; the class
 * itself reads and writes neither.
 */
using RG.Core.Base;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class Director : RGMonoBehaviourSingleton<Director>
    {
        [SerializeField]
        private GlobalIntVariable _currentMainStoryActVariable;
        [SerializeField]
        private GlobalIntVariable _currentMainStoryStageVariable;
    }
}
