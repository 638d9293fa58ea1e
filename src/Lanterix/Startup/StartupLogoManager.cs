/*
 * Starts a coroutine that initializes localization, waits for the common asset load to finish, and
 * then loads the menu with the opening.
 */
using System.Collections;
using I2.Loc;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Startup
{
    public class StartupLogoManager : MonoBehaviour
    {
        private Coroutine _cor;

        public void StartLoadingGame()
        {
            StartCoroutine(LoadGame());
        }

        private IEnumerator LoadGame()
        {
            LocalizationManager.InitializeIfNeeded();
            yield return GameManager.Instance.ContentManager.LoadCommonAsset();
            // Runs only after the common asset load above has completed.
            GameManager.Instance.LoadMenuWithOpening();
        }
    }
}
