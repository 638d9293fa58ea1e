using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Lanterix.Socials;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

namespace Lanterix.Tests.Socials
{
    /// <summary>A fresh engine and data folder for each test, English as the language and the time scales reset.</summary>
    public abstract class SocialsWorld : IDisposable
    {
        protected readonly List<string> Errors = new List<string>();
        readonly string _folder = Path.Combine(Path.GetTempPath(), "socials-tests", Guid.NewGuid().ToString("N"));

        protected SocialsWorld()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            EngineLoop.Logged += (text, stack, type) => { if (type != LogType.Log) Errors.Add(text); };
            LocalizationManager.CurrentLanguage = "English";
        }

        public void Dispose()
        {
            MCTime.ResetTimeScale();
            LocalizationManager.CurrentLanguage = "English";
            EngineLoop.Reset();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

        protected static T Data<T>(string json = "{}") where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>Sets serialized fields (pairs of name and value) as the scene's loader does; a Type target sets statics.</summary>
        protected static T Set<T>(T target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2) Field(target, (string)pairs[i]).SetValue(target is Type ? null : target, pairs[i + 1]);
            return target;
        }

        /// <summary>Reads a private field, for what the engine would read (a mesh, a flag).</summary>
        protected static object Get(object target, string name) => Field(target, name).GetValue(target);

        static FieldInfo Field(object target, string name)
        {
            for (Type t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Steps frames until the condition holds (encoding runs on a worker thread).</summary>
        protected static bool StepUntil(Func<bool> done, int frames = 600)
        {
            for (int i = 0; i < frames && !done(); i++) { EngineLoop.Step(0.1f); System.Threading.Thread.Sleep(5); }
            return done();
        }

        /// <summary>The survival scene's GIF camera with its GrabRecorderAdder (the scheduler only says whether the game was loaded).</summary>
        protected static GrabRecorderAdder DayRecorder(SaveEvent save, EndOfDayListenerList days, EndGameData end, bool fromSave = false)
        {
            var scheduler = new GameObject("Scheduler");
            scheduler.SetActive(false);
            typeof(SchedulerManager).GetProperty("Instance").SetValue(null, scheduler.AddComponent<SchedulerManager>());
            SchedulerManager.Instance.FromSave = fromSave;
            var go = new GameObject("GifCamera");
            go.SetActive(false);
            GrabRecorderAdder adder = Set(go.AddComponent<GrabRecorderAdder>(), "_saveEvent", save);
            adder.Camera = go.AddComponent<Camera>();
            adder.Camera.enabled = false;
            adder.ListenerList = days;
            adder.EndGameData = end;
            adder.SurvivalData = ScriptableObject.CreateInstance<SurvivalData>();
            adder.SurvivalData.CurrentDay = 2;
            adder.GrabRecorderDataSystem = ScriptableObject.CreateInstance<GrabRecorderDataSystem>();
            go.SetActive(true);
            return adder;
        }

        /// <summary>The GIF preview window over the recording's data system, hidden, as the end screen holds it.</summary>
        protected static GIFPreviewWindow Preview(GrabRecorderDataSystem gif)
        {
            var go = new GameObject("Preview");
            go.SetActive(false);
            var window = go.AddComponent<GIFPreviewWindow>();
            (window.GrabRecorderDataSystem, window.Canvas, window.Progress) = (gif, go.AddComponent<Canvas>(), Add<Slider>("Progress"));
            window.Canvas.enabled = false;
            window.RawImage = new GameObject("Image", typeof(RectTransform)).AddComponent<RawImage>();
            go.SetActive(true);
            return window;
        }

        protected static EndGameData EndGame() => Data<EndGameData>("{\"_runtimeData\":{}}");

        /// <summary>Ends a day as EndOfDayManager does, then lets the grab finish.</summary>
        protected static void EndDay(EndOfDayListenerList days)
        {
            for (var e = days.NotifyEndOfDay(); e.MoveNext();) { }
            EngineLoop.Step();
            EngineLoop.Step();
        }
    }
}
