// Stand-in for FMOD for Unity's RuntimeManager: bus and event look-ups on the stand-in studio system
// (FMOD.Studio's StandInAudio); nothing is played. Paths must be "bus:/..." and "event:/..." paths.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class BusNotFoundException : Exception
    {
        public BusNotFoundException(string path) : base("[FMOD] Bus not found '" + path + "'") { }
    }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("[FMOD] Event not found '" + path + "'") { }
    }

    public static class RuntimeManager
    {
        static readonly HashSet<string> loadedBanks = new HashSet<string>();

        /// <summary>The stand-in studio system is ready as soon as the class is first used.</summary>
        public static bool IsInitialized { get; private set; }

        static RuntimeManager()
        {
            IsInitialized = true;
        }

        public static Bus GetBus(string path)
        {
            if (path == null || !path.StartsWith("bus:/", StringComparison.OrdinalIgnoreCase)) throw new BusNotFoundException(path);
            return new Bus(StandInAudio.GetBus(path));
        }

        public static EventInstance CreateInstance(string path)
        {
            if (path == null || !path.StartsWith("event:/", StringComparison.OrdinalIgnoreCase) || path.Length <= 7) throw new EventNotFoundException(path);
            return new EventInstance(StandInAudio.CreateEvent(path));
        }

        /// <summary>
        /// The position is ignored in this stub, unlike FMOD for Unity, which sets it as the
        /// instance's 3D attributes.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
            try
            {
                EventInstance instance = CreateInstance(path);
                instance.start();
                instance.release();
            }
            catch (EventNotFoundException)
            {
                Debug.LogWarning("[FMOD] Event not found: " + path);
            }
        }

        /// <summary>
        /// This stub only records the bank name and ignores loadSamples, unlike FMOD for Unity,
        /// which loads the bank.
        /// </summary>
        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            loadedBanks.Add(bankName);
        }

        public static void PauseAllEvents(bool paused)
        {
            GetBus("bus:/").setPaused(paused);
        }
    }
}
