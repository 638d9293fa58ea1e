/*
 * Resets the game through the assigned save event as soon as this component first starts.
 */
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class ResetSystem : MonoBehaviour
    {
        [SerializeField] private SaveEvent _resetSaveEvent = default;

        private void Start()
        {
            _resetSaveEvent.ResetGame();
        }
    }
}
