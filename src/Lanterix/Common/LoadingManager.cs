/*
 * Changes scenes behind a loading scene and a screen obscurer, one load at a time. The LoadScene
 * overloads all funnel into one entry, and LoadSave takes a fixed path into the Survival scene.
 * Each path starts a coroutine that obscures the screen, brings in the loading scene and drops the
 * old scenes. It then runs queued asset-unload and asset-load callbacks, loads the target
 * additively, waits, and finally unloads the loading scene. A sceneLoaded hook makes each newly
 * loaded scene other than the loading scene the active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.Opening;
using RG.Lanterix.Scavenge;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Common
{
    public class LoadingManager : MonoBehaviourExtended, IBaseManager
    {
        [SerializeField]
        [Tooltip("Name of the loading screen scene.")]
        private string _loadingSceneName;
        /// <summary>
        /// Wait after the target loads, used for every target except Survival.
        /// </summary>
        [SerializeField]
        [Tooltip("Safe time before loading screen will be unloaded, in seconds.")]
        private float _timeToUnload;
        [SerializeField]
        private LoadingObscurerController loadingObscurerController;
        /// <summary>
        /// Shorter wait, used for the Survival target and for the save path.
        /// </summary>
        [SerializeField]
        [Tooltip("Safe time before loading screen will be unloaded, in seconds.")]
        private float _shortTimeToUnload = 1;



        /// <summary>
        /// Set before a coroutine starts and cleared only at the end of that coroutine. If the
        /// coroutine stops early, the flag stays true and every later load is refused.
        /// </summary>
        private bool _currentlyLoading;

        public event EventHandler OnLoadingStarted;
        public event EventHandler OnLoadingFinished;
        public event EventHandler BeforeUnloadLoadingScene;

        /// <summary>
        /// Handlers are added per load, run once, and then cleared.
        /// </summary>
        public event AssetLoadEventHandler LoadAssetsHandler;
        /// <summary>
        /// The unload callback given to a load is added only when that load ends, so it runs at the
        /// start of the next load.
        /// </summary>
        public event AssetLoadEventHandler UnloadAssetsHandler;
        /// <summary>
        /// Set only by the LoadScene entry; LoadSave leaves it as it was until clearing it at the
        /// end.
        /// </summary>
        public string SceneBeingLoaded { get; private set; }
        /// <summary>
        /// Updated only by LoadSceneWithLoadingScreen: false at its start, true once the target
        /// scene is loaded.
        /// </summary>
        public bool LevelsLoaded { get; private set; } = false;
        public bool CurrentlyLoading { get { return _currentlyLoading; } }
        public Scene CurrentScene { get { return SceneManager.GetActiveScene(); } }
        public LoadingObscurerController ObscurerController { get { return loadingObscurerController; } }

        #region Monobehaviour functions

        private void Awake()
        {

            // Hooks OnSceneLoad, so every scene that finishes loading is considered for becoming
            // the active one.
            SceneManager.sceneLoaded += OnSceneLoad;
        }


        #endregion

        /// <summary>
        /// Each handler's returned enumerator is yielded by the loading coroutine, so Unity runs it
        /// to the end as a nested coroutine.
        /// </summary>
        public delegate IEnumerator AssetLoadEventHandler();

        //! Starts loading new scene.
        public void LoadScene(string sceneName, AssetLoadEventHandler loadAssets = null, AssetLoadEventHandler unloadAssets = null)
        {
            // These convenience overloads unload only the currently active scene.
            List<Scene> scenes = new List<Scene>();
            scenes.Add(SceneManager.GetActiveScene());
            LoadScene(sceneName, scenes, null, loadAssets, unloadAssets);
        }
        public void LoadScene(string sceneName, AssetLoadEventHandler loadAssets, AssetLoadEventHandler unloadAssets, string loadingSceneName)
        {
            List<Scene> scenes = new List<Scene>();
            scenes.Add(SceneManager.GetActiveScene());
            LoadScene(sceneName, scenes, null, loadAssets, unloadAssets, loadingSceneName);
        }

        public void LoadScene(string sceneName, string saveEventToLoad, AssetLoadEventHandler loadAssets = null, AssetLoadEventHandler unloadAssets = null)
        {
            List<Scene> scenes = new List<Scene>();
            scenes.Add(SceneManager.GetActiveScene());
            LoadScene(sceneName, scenes, saveEventToLoad, loadAssets, unloadAssets);
        }

        public void LoadScene(string sceneName, List<Scene> scenesToUnload, string saveEventToLoad, AssetLoadEventHandler loadAssets = null, AssetLoadEventHandler unloadAssets = null, string loadingSceneName = null)
        {
            // The first entry in scenesToUnload is later read as the scene being left, so the list
            // must not be empty.
            if (_currentlyLoading)
            {
                Debug.LogWarning("Loading can't be started because there is already one ongoing.");
                return;
            }

            _currentlyLoading = true;
            SceneBeingLoaded = sceneName;
            StartCoroutine(LoadSceneWithLoadingScreen(sceneName, scenesToUnload, loadAssets, unloadAssets, saveEventToLoad, loadingSceneName));
        }

        public void LoadSave(AssetLoadEventHandler loadAssets = null, AssetLoadEventHandler unloadAssets = null)
        {
            List<Scene> scenes = new List<Scene>();
            scenes.Add(SceneManager.GetActiveScene());
            // The guard runs after the list is built, so a refused call does nothing.
            if (_currentlyLoading)
            {
                Debug.LogWarning("Loading can't be started because there is already one ongoing.");
                return;
            }

            _currentlyLoading = true;
            StartCoroutine(LoadGameFomSave(scenes, loadAssets, unloadAssets));
        }

        //! Starts ASYNCHRONOUS loading of target scene, with loading scene in background.
        private IEnumerator LoadSceneWithLoadingScreen(string sceneName, List<Scene> scenesToUnload, AssetLoadEventHandler loadAssets, AssetLoadEventHandler unloadAssets, string saveEventToLoad, string loadingSceneName = null)
        {
            LevelsLoaded = false;
            // The configured loading scene is used unless the caller names a different one.
            string loadingScene = _loadingSceneName;
            LoadAssetsHandler += loadAssets;
            Scene currentScene = scenesToUnload[0];

            StorageManager.SetCurrentLoadingInfo(sceneName, currentScene.name);

            if (OnLoadingStarted != null)
                OnLoadingStarted(this, new LoadingEventArgs(currentScene.name, sceneName));

            // The screen is covered before any scene changes.
            yield return loadingObscurerController.ShowObscurer();

            if (!string.IsNullOrEmpty(loadingSceneName))
            {
                if (loadingSceneName == "Opening")
                {
                    // Loading behind Opening runs at low background priority. The priority is
                    // restored to Normal once loading ends.
                    Application.backgroundLoadingPriority = ThreadPriority.Low;
                }
                loadingScene = loadingSceneName;
            }

            // Load loading screen scene.
            yield return SceneManager.LoadSceneAsync(loadingScene);

            // The loading scene was loaded above without a mode, which in Unity replaces every
            // open scene. For Opening, the splash is flagged visible here.
            if (loadingScene.Equals("Opening"))
            {
                SplashManager.Instance.SplashVisible = true;
            }

            // Set by the storage load callback. The coroutine polls it each frame, so a load that
            // never calls back leaves it waiting.
            bool loadFromSave = false;

            if (!string.IsNullOrEmpty(saveEventToLoad))
            {
                StorageDataManager.TheInstance.Load(saveEventToLoad, () =>
                {
                    loadFromSave = true;
                });
                while (!loadFromSave)
                {
                    yield return null;
                }
            }


            // If there is a current scene, unload it.
            foreach (Scene unloadingScene in scenesToUnload)
            {
                // Entries with an empty path are skipped.
                if (!string.IsNullOrEmpty(unloadingScene.path))
                {
                    // Allows loading screen to start.
                    yield return SceneManager.UnloadSceneAsync(unloadingScene);
                }
            }


            // The obscurer is lifted, so the loading scene is visible while assets change.
            yield return loadingObscurerController.HideObscurer();

            // Unload callbacks queued by the previous load run before this load's own load
            // callbacks.
            yield return InvokeAllUnloadAssetCalls();
            yield return InvokeAllLoadAssetCalls();

            // Check if everything is loaded
            if (!StorageManager.AreAllAtlasesAssigned())
            {
                yield return StorageManager.AssignSpriteAtlases();
            }


            if (loadingScene.Equals("Opening"))
            {
                // For Opening, the target is held back until something else hides the splash.
                yield return new WaitWhile(() => SplashManager.Instance.SplashVisible);
            }

            // Additive, so the loading scene stays open. OnSceneLoad then makes the target the
            // active scene.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            LevelsLoaded = true;

            if (loadFromSave)
            {
                // The target scene must contain a SchedulerManager when loading from a save.
                SchedulerManager schedulerManager = FindObjectOfType<SchedulerManager>();
                schedulerManager.FromSave = true;
                yield return new WaitForEndOfFrame();
            }


            if (sceneName.Equals("Survival"))
            {
                yield return new WaitForSeconds(_shortTimeToUnload);
            }
            else
            {
                yield return new WaitForSeconds(_timeToUnload);
            }



            if (ScavengePlayersManager.Instance != null)
            {
                // On a scavenge target, this waits for the scavenge manager to exist, covers the
                // screen, and waits until it reports Loaded.
                while (ScavengePlayersManager.Instance.ScavengeManager == null)
                {
                    yield return null;
                }


                yield return loadingObscurerController.ShowObscurer();
                while (!ScavengePlayersManager.Instance.ScavengeManager.Loaded)
                {
                    yield return null;
                }
            }
            else if (HandCursor.Instance != null)
            {
                // Elsewhere the system cursor is shown, and the hand sprite is hidden unless
                // pointer mode is on.
                HandCursor.Instance.MouseCursorVisible = true;
                if (!HandCursor.Instance.isPointerMode)
                {
                    HandCursor.Instance.HandSpriteVisible = false;
                }
            }



            // Notifie anyone, that loading is about to end.
            if (BeforeUnloadLoadingScene != null)
                BeforeUnloadLoadingScene(this, new LoadingEventArgs(currentScene.name, sceneName));

            // Scavenge_start skips re-covering the screen before the loading scene is removed.
            if (!sceneName.Equals("Scavenge_start"))
            {
                yield return loadingObscurerController.ShowObscurer();
            }

            // Unload loading screen.
            yield return SceneManager.UnloadSceneAsync(loadingScene);

            if (sceneName.Equals("Survival"))
            {
                // Survival drops the cover at once instead of fading it.
                loadingObscurerController.InstantlyHideObscurer();
            }
            else
            {
                yield return loadingObscurerController.HideObscurer();
            }



            // Queued for the next load, after this one has finished using the handler list.
            UnloadAssetsHandler += unloadAssets;
            _currentlyLoading = false;
            SceneBeingLoaded = null;
            StorageManager.SetCurrentLoadingInfo(null, null);

            Application.backgroundLoadingPriority = ThreadPriority.Normal;

            // Notifie anyone, that loading has ended.
            if (OnLoadingFinished != null)
                OnLoadingFinished(this, new LoadingEventArgs(currentScene.name, sceneName));
        }

        /// <summary>
        /// Unlike the LoadScene path, this adds the loading scene additively and unloads every
        /// listed scene without a path check. It never updates LevelsLoaded and raises no
        /// BeforeUnloadLoadingScene.
        /// </summary>
        private IEnumerator LoadGameFomSave(List<Scene> scenesToUnload, AssetLoadEventHandler loadAssets = null, AssetLoadEventHandler unloadAssets = null)
        {
            LoadAssetsHandler += loadAssets;
            Scene currentScene = scenesToUnload[0];
            StorageManager.SetCurrentLoadingInfo("Survival", currentScene.name);

            if (OnLoadingStarted != null)
                OnLoadingStarted(this, new LoadingEventArgs(currentScene.name, "Survival"));

            // Fade screen to black.
            yield return loadingObscurerController.ShowObscurer();
            // Load loading screen scene.
            yield return SceneManager.LoadSceneAsync(_loadingSceneName, LoadSceneMode.Additive);

            // If there is a current scene, unload it.
            foreach (Scene unloadingScene in scenesToUnload)
            {
                // Allows loading screen to start.
                yield return SceneManager.UnloadSceneAsync(unloadingScene);
            }

            yield return InvokeAllUnloadAssetCalls();
            yield return InvokeAllLoadAssetCalls();

            // Check if everything is loaded
            if (!StorageManager.AreAllAtlasesAssigned())
            {
                yield return StorageManager.AssignSpriteAtlases();
            }

            // After everything unloads, load level.
            yield return SceneManager.LoadSceneAsync("Survival", LoadSceneMode.Additive);
            SchedulerManager schedulerManager = FindObjectOfType<SchedulerManager>();
            // The Survival scene must contain a SchedulerManager for this to succeed.
            schedulerManager.FromSave = true;
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(_shortTimeToUnload);

            // Unload loading screen.
            yield return SceneManager.UnloadSceneAsync(_loadingSceneName);

            loadingObscurerController.InstantlyHideObscurer();

            UnloadAssetsHandler += unloadAssets;
            _currentlyLoading = false;
            SceneBeingLoaded = null;
            StorageManager.SetCurrentLoadingInfo(null, null);
            // Notifie anyone, that loading has ended.
            if (OnLoadingFinished != null)
                OnLoadingFinished(this, new LoadingEventArgs(currentScene.name, "Survival"));
        }
        //! Sets loaded scene as active and unloads UI scene.
        /*!
        Useful, when going back to game levels from UI scene,
        if you don't use this, you won't be able to load new scenes after returning.
        */
        private void OnSceneLoad(Scene loadedScene, LoadSceneMode sceneMode)
        {
            // Keeps the loading scene from ever becoming the active scene.
            if (!IsSceneLoadingScreen(loadedScene))
            {
                SetSceneAsActive(loadedScene);
            }
        }

        private void SetSceneAsActive(Scene scene)
        {
            SceneManager.SetActiveScene(scene); // Second scene, the loaded one, is now our "active" scene.
        }

        private bool IsSceneLoadingScreen(Scene scene)
        {
            // If the loading scene is not open, GetSceneByName yields an invalid scene, so every
            // loaded scene compares unequal.
            return scene == SceneManager.GetSceneByName(_loadingSceneName);
        }

        private IEnumerator InvokeAllLoadAssetCalls()
        {
            if (LoadAssetsHandler != null)
            {
                for (int i = 0; i < LoadAssetsHandler.GetInvocationList().Length; i++)
                {
                    // Each handler is invoked through DynamicInvoke and its enumerator is yielded,
                    // so the handlers run one after another. Each one finishes before the next
                    // starts.
                    yield return LoadAssetsHandler.GetInvocationList()[i].DynamicInvoke();
                }
                LoadAssetsHandler = null;
            }
            // Waits one extra frame even when there were no handlers.
            yield return null;
        }

        private IEnumerator InvokeAllUnloadAssetCalls()
        {
            if (UnloadAssetsHandler != null)
            {
                for (int i = 0; i < UnloadAssetsHandler.GetInvocationList().Length; i++)
                {
                    yield return UnloadAssetsHandler.GetInvocationList()[i].DynamicInvoke();
                }
                UnloadAssetsHandler = null;
            }
            yield return null;
        }


        /// <summary>
        /// Carries the names of the scene being left and the target scene to loading listeners.
        /// </summary>
        public class LoadingEventArgs : EventArgs
        {
            private readonly string _unloadedSceneName;
            private readonly string _loadedSceneName;

            public LoadingEventArgs(string unloadedSceneName, string loadedSceneName)
            {
                _unloadedSceneName = unloadedSceneName;
                _loadedSceneName = loadedSceneName;
            }

            public string LoadedSceneName { get { return _loadedSceneName; } }
            public string UnloadedSceneName { get { return _unloadedSceneName; } }
        }
    }
}
