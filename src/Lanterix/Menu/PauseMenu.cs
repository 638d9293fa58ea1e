/*
 * Gameplay pause menu. Update reads player 0's in-game menu button and a lost-focus flag, and both
 * lead to TogglePauseGame. TogglePauseGame flips the paused state, sets MCTime.PauseTimeScale,
 * pauses or resumes the music, animation and SFX buses and Unity's AudioListener, and during
 * gameplay shows or hides the pause panel, restart button, gamepad panel and cursor. QuitToMenu
 * and Restart first unpause, then stop all events on the three buses with fade-out and hand scene
 * loading to GameManager. They pass the scavenge scenes when a ShipGenerator exists.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using FMODUnity;
using RG.Lanterix.Common;
using FMOD.Studio;
using RG.Lanterix.Survival;
using RG.Lanterix.Scavenge;
using UnityEngine.SceneManagement;

namespace RG.Lanterix.Menu
{
    public class PauseMenu : BasePauseMenu
    {

        public GamepadPanelPause GamepadPanelPause;

        /// <summary>
        /// True while paused; each call to TogglePauseGame flips it.
        /// </summary>
        private bool _paused = false;
        public GameObject restartBtn;
        public Canvas pausePanel;
        public Canvas popupPanel;
        [SerializeField]
        private string ANIMATION_BUS = "bus:/Master/Animation";
        [SerializeField]
        private string MUSIC_BUS = "bus:/Master/Music";
        [SerializeField]
        private string SFX_BUS = "bus:/Master/SFX";
        [SerializeField]
        private bool _hasFocus = true;

        private Bus _animationBus;
        private Bus _musicBus;
        private Bus _sfxBus;

        protected new void Awake()
        {
            // Runs the singleton check before the bus handles are fetched.
            base.Awake();
            _musicBus = RuntimeManager.GetBus(MUSIC_BUS);
            _sfxBus = RuntimeManager.GetBus(SFX_BUS);
            _animationBus = RuntimeManager.GetBus(ANIMATION_BUS);
        }

        private void Update()
        {
            Rewired.Player player = ReInput.players.GetPlayer(0);

            // The menu button toggles pause only in the GamePlay state.
            if (currentGameState == EGameState.GamePlay && player.GetButtonDown(RGActions.GameActions.IngameMenu))
            {
                TogglePauseGame();
            }

            //Pause the game when the window loses focus during gameplay
            if (!_hasFocus && currentGameState == EGameState.GamePlay && !_paused)
            {
                // Resets the flag so a single loss of focus pauses only once; regaining focus does
                // not unpause.
                _hasFocus = true;
                TogglePauseGame();
            }
        }

        private void OnEnable()
        {
        }

        public override void SetPause(bool pause)
        {
            // Pausing is done only through TogglePauseGame.
            Debug.Log("This method does nothing in 60Lanterix!");
        }

        public override void TogglePauseGame()
        {
            if (!_paused)
            {
                // Pauses through MCTime.PauseTimeScale; Time.timeScale is not touched here.
                MCTime.PauseTimeScale = 0f;
                _paused = true;
            }
            else
            {
                MCTime.PauseTimeScale = 1f;
                _paused = false;
            }

            if(currentGameState == EGameState.GamePlay)
            {

                if (ShipGenerator.I != null && HandCursor.Instance != null)
                {
                    // Shows the mouse cursor while paused; the hand sprite stays hidden unless
                    // pointer mode is on.
                    HandCursor.Instance.MouseCursorVisible = _paused;
                    if (!HandCursor.Instance.isPointerMode)
                    {
                        HandCursor.Instance.HandSpriteVisible = false;
                    }
                }

                pausePanel.gameObject.SetActive(_paused);
                // The restart button is offered only while a ShipGenerator exists.
                restartBtn.SetActive(ShipGenerator.I != null);

                if (GamepadPanelPause != null)
                {
                    if (_paused)
                    {
                        GamepadPanelPause.Show();
                    }
                    else
                    {
                        GamepadPanelPause.Hide();
                    }
                }
            }

            // Audio is paused or resumed in every game state, not only during gameplay.
            _musicBus.setPaused(_paused);
            _animationBus.setPaused(_paused);
            _sfxBus.setPaused(_paused);
            AudioListener.pause = _paused;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            _hasFocus = hasFocus;
        }

        public void QuitToMenu()
        {
            if (_paused)
            {
                // Unpauses first so the time scale and the paused buses are restored before
                // leaving.
                TogglePauseGame();
            }

            // Fetches a bus handle again if it is no longer valid, so stopAllEvents works on it.
            if (!_musicBus.isValid()) _musicBus = RuntimeManager.GetBus(MUSIC_BUS);
            if (!_animationBus.isValid()) _animationBus = RuntimeManager.GetBus(ANIMATION_BUS);
            if (!_sfxBus.isValid()) _sfxBus = RuntimeManager.GetBus(SFX_BUS);

            _animationBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _musicBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _sfxBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            if (GameManager.Instance != null && GameManager.Instance.RaycastCatcher != null)
            {
                // Turns off raycast catching so it does not carry over into the menu.
                GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(false, null);
            }

            if (ShipGenerator.I != null)
            {
                // Marks the ship as unloading before its scavenge scenes are handed to the menu
                // load.
                ShipGenerator.I.IsUnloading = true;
                List<Scene> scavengeScenes = ShipGenerator.I.GetScavangeScenes();
                GameManager.Instance.LoadMenu(scavengeScenes);
            }
            else
            {
                GameManager.Instance.LoadMenu();
            }
        }

        public void Restart()
        {
            if (_paused)
            {
                TogglePauseGame();
            }

            if (!_animationBus.isValid()) _animationBus = RuntimeManager.GetBus(ANIMATION_BUS);
            _animationBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            if (!_musicBus.isValid()) _musicBus = RuntimeManager.GetBus(MUSIC_BUS);
            _musicBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            if (!_sfxBus.isValid()) _sfxBus = RuntimeManager.GetBus(SFX_BUS);
            _sfxBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            if (ShipGenerator.I != null)
            {
                ShipGenerator.I.IsUnloading = true;
                List<Scene> scavengeScenes = ShipGenerator.I.GetScavangeScenes();
                // Restarts scavenge with the current scavenge scenes so GameManager can unload
                // them.
                GameManager.Instance.StartScavenge(scavengeScenes);
            }
            else
            {
                GameManager.Instance.StartScavenge();
            }
        }
    }
}
