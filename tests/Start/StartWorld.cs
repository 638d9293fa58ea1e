using System;
using System.Collections.Generic;
using System.IO;
using LanterixPlayer;
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Lanterix.Tests.Start
{
    /// <summary>A fresh engine for each test with its own data folder, the messages logged, and the start up to the menu.</summary>
    public abstract class StartWorld : IDisposable
    {
        protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
        readonly string _folder = Path.Combine(Path.GetTempPath(), "lanterix-start-tests", Guid.NewGuid().ToString("N"));
        protected GameData Data;

        protected StartWorld()
        {
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            Restart();
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>A new run of the program over the same data folder.</summary>
        protected void Restart()
        {
            EngineLoop.Reset();
            EngineLoop.Logged += (text, stack, type) => (type == LogType.Log ? Logs : Errors).Add(text);
        }

        /// <summary>Starts the game and runs it until the menu is up and no load is under way.</summary>
        protected MenuManager ToMenu()
        {
            Data = Game.Start();
            Until(() => Menu != null && !GameManager.Instance.LoadingManager.CurrentlyLoading);
            EngineLoop.Step();
            return Menu;
        }

        protected static MenuManager Menu => UnityEngine.Object.FindObjectOfType<MenuManager>();

        protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>Runs frames until done holds (at most 60 s of game time).</summary>
        protected static void Until(Func<bool> done)
        {
            for (int i = 0; i < 3600 && !done(); i++) EngineLoop.Step();
            Assert.True(done(), "timed out");
        }

        /// <summary>Runs frames until the current scene load is over.</summary>
        protected static void Loading() => Until(() => !GameManager.Instance.LoadingManager.CurrentlyLoading);
    }
}
