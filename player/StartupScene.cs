/*
 * Builds the first scene of the build. It writes the Rewired data first, then adds a
 * ManagerSpawners holding three prefabs built from GameData, then the startup logo and console.
 * The prefabs share GameData's save events, characters and content lists, so the objects they
 * spawn later refer to the same assets as the Menu scene. The console's onComplete calls the logo
 * manager's StartLoadingGame, which links the two.
 */
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using RG.Lanterix.Startup;
using RG.Lanterix.Survival;
using Rewired.Components;
using UnityEngine;
using UnityEngine.UI;
using static LanterixPlayer.Serialized;

namespace LanterixPlayer
{
    /// <summary>
    /// The Startup scene (the first in the build): the ManagerSpawners with its three prefabs, the Rewired input
    /// manager's data, and the startup console whose completion starts the game's loading. (SteamManager's part is
    /// the Steamworks stand-in, which starts on first use.)
    /// </summary>
    public static class StartupScene
    {
        public const string Name = "Startup";

        public static void Build(GameData data)
        {
            // Runs before any component is added.
            InputData.Build();
            Add<ManagerSpawners>(Child("ManagerSpawners"), s =>
            {
                s.PauseMenuPrefab = PauseMenuPrefab();
                s.StorageManagerPrefab = StorageDataManagerPrefab(data);
                s.NewGameManager = GameManagerPrefab(data);
            });
            GameObject startup = Child("Startup");
            StartupLogoManager logo = Add<StartupLogoManager>(startup);
            Add<StartupConsoleManager>(startup).onComplete.AddListener(logo.StartLoadingGame);
        }

        public static GameObject PauseMenuPrefab() => EngineLoop.CreatePrefab("PauseMenu", go =>
        {
            Add<PauseMenu>(go, p =>
            {
                // Both canvases start inactive. The restart button is placed under the pause
                // panel's canvas, and only its GameObject is stored.
                p.pausePanel = Add<Canvas>(Child("PausePanel", go.transform, false));
                p.popupPanel = Add<Canvas>(Child("PopupPanel", go.transform, false));
                p.restartBtn = Add<Button>(Child("RestartButton", p.pausePanel)).gameObject;
            });
        });

        /// <summary>
        /// The storage manager receives the three save events in this order: Settings, GlobalData,
        /// GameSave.
        /// </summary>
        public static GameObject StorageDataManagerPrefab(GameData data) => EngineLoop.CreatePrefab("StorageDataManager", go =>
            Add<StorageDataManager>(go).SaveEventList = new List<SaveEvent> { data.Settings, data.GlobalData, data.GameSave });

        /// <summary>GameManager with its managers beside it, the loading obscurer, the raycast catcher and the hand cursor.</summary>
        public static GameObject GameManagerPrefab(GameData data) => EngineLoop.CreatePrefab("GameManager", go =>
        {
            // The obscurer gets its Animator before LoadingManager's fill adds the
            // LoadingObscurerController to it.
            GameObject obscurer = Child("LoadingObscurer", go.transform);
            Add<Animator>(obscurer);
            GameObject cursor = Child("HandCursor", go.transform);
            // Added with AddComponent rather than Add, so no defaults are filled. The HandCursor
            // fill picks it up through GetComponent.
            cursor.AddComponent<RectTransform>();
            // The hand cursor gets its image, its rect, a PlayerMouse, and the same character set
            // and previous-captain variable as the menu.
            Add<GameManager>(go, g => g.Set("_cursor", Add<HandCursor>(cursor, h => h.Set("_image", Add<Image>(cursor))
                .Set("_rectTransform", cursor.GetComponent<RectTransform>()).Set("_playerMouse", Add<PlayerMouse>(cursor))
                .Set("allCharacters", data.AllCharacters).Set("previousCaptain", data.PreviousCaptain))));
            // Names the Loading scene from Game.Scenes and passes 1 as the unload time.
            Add<LoadingManager>(go, l => l.Set("_loadingSceneName", "Loading").Set("_timeToUnload", 1f)
                .Set("loadingObscurerController", Add<LoadingObscurerController>(obscurer)));
            Add<StorageManager>(go);
            // Receives both platform pack lists from GameData.
            Add<ContentManager>(go, c => c.Set("_availableContentWin", data.ContentWin).Set("_availableContentOsx", data.ContentOsx));
            // The catcher object carries an Image along with its RaycastCatcher.
            GameObject catcher = Child("RaycastCatcher", go.transform);
            Add<Image>(catcher);
            Add<RaycastCatcher>(catcher);
        });
    }
}
