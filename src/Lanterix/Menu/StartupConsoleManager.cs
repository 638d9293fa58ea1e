/*
 * Drives the startup screen. Start takes input player 0 and raises onStart and onStartOrFailed.
 * The first Update raises onWait and, when a logged-in console user exists, initializes storage
 * for that user with LoadMenu as the callback. LoadMenu starts a coroutine that initializes
 * localization and then raises onComplete.
 */
using System.Collections;
using I2.Loc;
using Rewired;
using RG.Lanterix.Common;
using RG.Core.SaveSystem;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Menu
{
    public class StartupConsoleManager : MonoBehaviour
    {
        public UnityEvent onStart;
        public UnityEvent onStartOrFailed;
        public UnityEvent onWait;
        public UnityEvent onComplete;

        private Player _inputPlayer;
        private bool _isLoading;

        private const int FIRST_PLAYER_GAMEPAD_ID = 0;
        private const int NOT_LOGGED_CONSOLE_USER_ID = 0;

        private void Start()
        {
            _inputPlayer = ReInput.players.GetPlayer(FIRST_PLAYER_GAMEPAD_ID);
            onStart.Invoke();
            onStartOrFailed.Invoke();
        }

        private void Update()
        {
            if (!_isLoading)
            {
                // Set first so the startup branch runs only once. Nothing in this class resets it.
                _isLoading = true;
                onWait.Invoke();
                ConsoleUser user = new ConsoleUser(-1);
                Debug.Log("Steamworks: " + SteamManager.Initialized);
                // Storage initialization starts only when the console player id is not 0, the
                // not-logged-in value. Otherwise the screen stays in the state raised by onWait.
                if (user.ConsolePlayerId != NOT_LOGGED_CONSOLE_USER_ID)
                {
                    StorageDataManager.TheInstance.Initialize(user, LoadMenu);
                }
            }

            if (!_isLoading && _inputPlayer.GetButtonDown("DeveloperMenu"))
            {
                _isLoading = true;
                onWait.Invoke();
                ConsoleUser user = new ConsoleUser(-1);
                if (user.ConsolePlayerId != NOT_LOGGED_CONSOLE_USER_ID)
                {
                    StorageDataManager.TheInstance.Initialize(user, LoadDeveloperMenu);
                }
            }
        }

        private void LoadDeveloperMenu()
        {
            GameManager.Instance.LoadDeveloperMenu();
        }

        private void LoadMenu()
        {
            StartCoroutine(CompleteInitialization());
        }

        private IEnumerator CompleteInitialization()
        {
            // Localization is initialized before onComplete is invoked.
            LocalizationManager.InitializeIfNeeded();

            onComplete.Invoke();
            yield return null;
        }
    }
}
