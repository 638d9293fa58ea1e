/*
 * Sets the pause menu's game state from this component when the scene starts. For the GamePlay
 * state it first waits one frame at a time until the loading manager stops reporting loading.
 * Other states are applied in the first frame. Afterwards it turns off raycast catching on the
 * game manager, and logs an error when there is no pause menu.
 */
using System.Collections;
using System.Collections.Generic;
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Menu
{
    public class SetMenuState : MonoBehaviour
    {
        public BasePauseMenu.EGameState GameState;

        private IEnumerator Start()
        {
            // The wait is skipped when there is no GameManager or loading manager, so the state is
            // then set at once.
            if (GameState == BasePauseMenu.EGameState.GamePlay && GameManager.Instance != null 
                && GameManager.Instance.LoadingManager != null)
            {
                while(GameManager.Instance.LoadingManager.CurrentlyLoading)
                {
                    yield return null;
                }
            }

            if (BasePauseMenu.Instance != null)
            {
                BasePauseMenu.Instance.currentGameState = GameState; // when we start a scene, with this, pausemeno is set to the right state
            }
            else
            {
                Debug.LogError("Trying set menu state to " + GameState.ToString() + " but PauseMenu is null");
            }
            
            if (GameManager.Instance != null)
            {
                // Runs whether or not the pause menu was found.
                GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(false, null);
            }

            yield return null;
        }
    }
}
