using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using Rewired.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lanterix.Tests.Menu
{
    /// <summary>A fresh engine for each menu test, with its own data folder and the messages logged.</summary>
    public abstract class MenuWorld : IDisposable
    {
        protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
        readonly string _folder = Path.Combine(Path.GetTempPath(), "menu-tests", Guid.NewGuid().ToString("N"));

        protected MenuWorld()
        {
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            Restart();
        }

        /// <summary>A new start of the program: the engine is reset, the data folder stays.</summary>
        protected void Restart()
        {
            EngineLoop.Reset();
            EngineLoop.Logged += (text, stack, type) => (type == LogType.Log ? Logs : Errors).Add(text);
            // The content manager's atlas lists and sprite cache are static, and a new program starts with them empty.
            foreach (FieldInfo f in typeof(RG.Lanterix.Common.ContentManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                (f.GetValue(null) as System.Collections.IDictionary)?.Clear();
                (f.GetValue(null) as System.Collections.IList)?.Clear();
            }
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        protected static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

        /// <summary>An inactive object, so serialized fields can be set before Awake (activate it after).</summary>
        protected static T Held<T>(string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        protected static T Data<T>(string json = null) where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>Serialized fields that JSON cannot carry (references), set as the engine's loader does.</summary>
        protected static void SetField(object target, string field, object value) => LanterixPlayer.Serialized.Set(target, field, value);

        protected static SaveEvent SaveEvent(string tag) => Data<SaveEvent>("{\"_dataTag\":\"" + tag + "\"}");

        /// <summary>The StorageDataManager of the GameManager prefab, initialised (which loads "settings", then "GlobalGameData").</summary>
        protected static StorageDataManager Storage(params SaveEvent[] events)
        {
            StorageDataManager storage = Held<StorageDataManager>();
            storage.SaveEventList.AddRange(events);
            storage.gameObject.SetActive(true);
            storage.Initialize(new ConsoleUser(), () => { });
            return storage;
        }

        /// <summary>The hand cursor of the GameManager prefab (mouse mode) and the scene's EventSystem.</summary>
        protected static HandCursor Cursor()
        {
            HandCursor cursor = Held<HandCursor>();
            SetField(cursor, "_image", cursor.gameObject.AddComponent<Image>());
            SetField(cursor, "_rectTransform", cursor.gameObject.AddComponent<RectTransform>());
            SetField(cursor, "_playerMouse", cursor.gameObject.AddComponent<PlayerMouse>());
            cursor.gameObject.SetActive(true);
            Add<EventSystem>();
            return cursor;
        }

        /// <summary>The GameManager prefab: GameManager, LoadingManager (with its obscurer), StorageManager, ContentManager and
        /// the RaycastCatcher child; the loading scene is "Loading".</summary>
        protected static GameManager Managers(AvailableContentsPacks packs = null)
        {
            var go = new GameObject("GameManager");
            go.SetActive(false);
            LoadingManager loading = go.AddComponent<LoadingManager>();
            SetField(loading, "_loadingSceneName", "Loading");
            var obscurer = new GameObject("Obscurer");
            obscurer.AddComponent<Animator>();
            SetField(loading, "loadingObscurerController", obscurer.AddComponent<LoadingObscurerController>());
            go.AddComponent<StorageManager>();
            SetField(go.AddComponent<ContentManager>(), "_availableContentWin", packs ?? Data<AvailableContentsPacks>());
            var catcher = new GameObject("RaycastCatcher");
            catcher.transform.SetParent(go.transform);
            catcher.AddComponent<Image>();
            catcher.AddComponent<RaycastCatcher>();
            GameManager game = go.AddComponent<GameManager>();
            go.SetActive(true);
            return game;
        }
    }
}
