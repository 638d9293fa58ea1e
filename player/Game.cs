using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanterixPlayer
{
    /// <summary>
    /// The engine's part of the game: the build's scenes, the code that fills the scenes on the start's path, and the
    /// project's assets. The game's own classes do the rest.
    /// </summary>
    public static class Game
    {
        public static readonly string[] Scenes = { StartupScene.Name, OpeningScene.Name, MenuScene.Name, "Loading", "Scavenge_start", "Survival", "EndScene", "DeveloperMenu" };

        /// <summary>Makes the project's assets and registers the scenes (on a fresh engine, after EngineLoop.Reset).</summary>
        public static GameData Install()
        {
            GameData data = GameData.Create();
            EngineLoop.BuildScenes.AddRange(Scenes);
            EngineLoop.SceneBuilders[StartupScene.Name] = () => StartupScene.Build(data);
            EngineLoop.SceneBuilders[OpeningScene.Name] = OpeningScene.Build;
            EngineLoop.SceneBuilders[MenuScene.Name] = () => MenuScene.Build(data);
            return data;
        }

        /// <summary>Installs the game and loads the first scene of the build, as the player does; it opens on the next frame.</summary>
        public static GameData Start()
        {
            GameData data = Install();
            SceneManager.LoadScene(0);
            return data;
        }
    }
}
