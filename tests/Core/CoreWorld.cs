/*
 * Gives each test a fresh engine and the doubles the tests plug into it. The constructor resets
 * the engine loop, points the data path at a unique temporary folder and sorts logged messages
 * into Logs or Errors, and Dispose removes that folder. The two session doubles write their start
 * and end calls into one shared static list, so a test can check the order across both sessions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Specialisations;
using RG.Core.SaveSystem;
using UnityEngine;

namespace Lanterix.Tests.Core
{
    /// <summary>A fresh engine for each test, with its data folder and the messages logged, and the test's doubles.</summary>
    public abstract class CoreWorld : IDisposable
    {
        /// <summary>
        /// Only LogType.Log lands in Logs; warnings, errors, asserts and exceptions all land in
        /// Errors, so a test can assert that Errors stays empty.
        /// </summary>
        protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
        /// <summary>
        /// A new GUID per instance keeps each test's data folder apart from every other.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "rgcore-tests", Guid.NewGuid().ToString("N"));

        protected CoreWorld()
        {
            // Reset runs first so the previous test's engine state is gone before this test's data
            // path and log handler are installed.
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            EngineLoop.Logged += (text, stack, type) => (type == LogType.Log ? Logs : Errors).Add(text);
        }

        public void Dispose()
        {
            // Nothing here creates the folder, so the check covers tests that never wrote to it.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

        protected static T Data<T>(string json = null) where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>The serialized reference fields that JSON cannot carry, set as the engine's loader does.</summary>
        protected static void SetField(object target, string field, object value) => LanterixPlayer.Serialized.Set(target, field, value);

        /// <summary>The managers every session needs: debug log and timers.</summary>
        protected static TimeManager Managers()
        {
            var go = new GameObject("Managers");
            go.AddComponent<DebugManager>();
            TimeManager time = go.AddComponent<TimeManager>();
            time.Data = ScriptableObject.CreateInstance<TimeData>();
            return time;
        }
    }

    public class TestPlaySession : PlaySession
    {
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The field: target puts SerializeField on the auto-property's backing field, so Data
        /// serializes like a plain field.
        /// </summary>
        [field: SerializeField]
        public override PlaySessionData Data { protected get; set; }

        public override void StartSession() => Calls.Add("play start");

        public override void EndSession()
        {
            // Recorded before base.EndSession runs, so "play end" comes ahead of anything the base
            // call adds to Calls.
            Calls.Add("play end");
            base.EndSession();
        }
    }

    public class TestGameSession : GameSession
    {
        /// <summary>
        /// Writes into the play session's shared list and skips the base method, so one list shows
        /// the end order of both sessions.
        /// </summary>
        public override void EndSession() => TestPlaySession.Calls.Add("game end");
    }

    /// <summary>Runnable while the FSM's "phase" value equals Phase.</summary>
    public class PhaseState : BasicState
    {
        public int Phase;

        public override bool CanRun() => Parent.Values.GetInt("phase") == Phase;
        /// <summary>
        /// Stopping is the exact opposite of running: with Phase 2 the state can run while "phase"
        /// is 2 and can stop once it holds any other value.
        /// </summary>
        public override bool CanStop() => !CanRun();
    }

    public class TestLocalizationManager : LocalizationManager
    {
        public override LocalizationData Data { protected get; set; }
    }

    [Serializable]
    public class Score : ISaveable
    {
        public int Value;

        /// <summary>
        /// A fixed ID means every Score instance uses the same save key.
        /// </summary>
        public string ID => "score";
        /// <summary>
        /// JsonUtility writes public fields only, so Value 5 round-trips as {"Value":5}.
        /// </summary>
        public string Serialize() => JsonUtility.ToJson(this);
        public void Deserialize(string jsonData) => JsonUtility.FromJsonOverwrite(jsonData, this);
        public void Register() { }
        public void Unregister() { }
        public void ResetData() => Value = 0;
    }
}
