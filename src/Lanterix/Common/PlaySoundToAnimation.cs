/*
 * Lets animation events or other callers play an FMOD event, either the one chosen in the
 * inspector or one passed as a string; null or empty names play nothing.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class PlaySoundToAnimation : MonoBehaviour
    {
        #region Fields
        [SerializeField, FMODUnity.EventRef]
        private string _fmodEvent;
        #endregion
        
        public void PlaySound()
        {
            if (!string.IsNullOrEmpty(_fmodEvent))
            {
                AudioManager.PlaySound(_fmodEvent);
            }
        }
        
        public void PlaySoundFromString(string fmodEvent)
        {
            if (!string.IsNullOrEmpty(fmodEvent))
            {
                AudioManager.PlaySound(fmodEvent);
            }
        }
    }
}
