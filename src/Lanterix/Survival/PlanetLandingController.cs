using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Common;
using Debug = System.Diagnostics.Debug;

namespace RG.Lanterix.Survival
{
    /*
     *
     * How do we play various animations that trigger the camera landing on a planet?
     * Well, we can create an animator witch takes currently selected planet frame and
     * plays a corrensponding animation. Simple as that.
     * 
     */
    
    /// <summary>
    /// Controls the landing animation that is taking place when the crew player planet.
    /// </summary>
    public class PlanetLandingController : MonoBehaviour
    {
        /// <summary>
        /// Controls the pivot animations.
        /// </summary>
        [SerializeField]
        private Animator _landingAnimator;
        /// <summary>
        /// Controlls the planet pivot.
        /// </summary>
        [SerializeField]
        private Animator _planetAnimator;
        
        [SerializeField]
        private MusicManager _musicManager;
        
        /// <summary>
        /// Triggers the landing on the planet.
        /// </summary>
        /// <param name="planet">Planet to land on.</param>
        public IEnumerator LandOnPlanet(PlanetDeck planet)
        {
            // The cursor singleton may not exist, so the selection is cleared only when it does.
            if (Singleton<HandCursor>.Instance != null)
            {
                Singleton<HandCursor>.Instance.RemoveSelection();
            }

            // PlanetIndex picks the planet pivot animation. It is set before the landing trigger,
            // so the landing plays with the right planet.
            _planetAnimator.SetInteger("PlanetIndex", planet.PlanetIndex);
            _landingAnimator.SetTrigger("LandOnPlanet");

            _musicManager.SetMusicParameter(planet.LandingFmodParameter);

            // Without this short wait, the check below could pass on the state the animator was in
            // before the trigger took effect.
            yield return new WaitForSeconds(0.1f);
            // The coroutine ends once layer 0 of the landing animator is back in NoLandingAnim.
            yield return new WaitWhile(() => !IsAnimatorInState("NoLandingAnim"));
            yield return null;
        }

        private bool IsAnimatorInState(string state)
        {
            return _landingAnimator.GetCurrentAnimatorStateInfo(0).IsName(state); 
        }
    }
}
