// Stand-in for FMOD Studio's handles: nothing is played. Buses keep volume, mute and pause; event
// instances keep their playback state, volume and parameters. A started event plays until stopped
// (STARTING for the frame it starts in, STOPPING for the frame a fade-out is asked in).
// An event belongs to a bus when the bus is the master (bus:/) or a top-level group, or when the
// bus's own name is one of the folders of the event's path.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    /// <summary>What the stand-in system holds: the buses asked for so far and the live event instances.</summary>
    internal static class StandInAudio
    {
        internal static readonly Dictionary<string, BusData> Buses = new Dictionary<string, BusData>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<EventData> Instances = new List<EventData>();

        internal static BusData GetBus(string path)
        {
            string key = path.TrimEnd('/');
            // Any path gives a bus here, created the first time it is asked for, while FMOD
            // returns an error for a bus path that no loaded bank defines.
            if (!Buses.TryGetValue(key, out BusData bus)) Buses[key] = bus = new BusData { Key = key };
            return bus;
        }

        internal static EventData CreateEvent(string path)
        {
            Instances.RemoveAll(e => !e.Alive);
            var data = new EventData { Path = path };
            Instances.Add(data);
            return data;
        }
    }

    internal sealed class BusData
    {
        internal string Key;
        internal float Volume = 1;
        internal bool Mute, Paused;

        internal bool Covers(string eventPath)
        {
            string rest = Key.Substring(Key.IndexOf(':') + 1).Trim('/');
            if (rest.IndexOf('/') < 0) return true;
            string name = rest.Substring(rest.LastIndexOf('/') + 1);
            string[] folders = eventPath.Substring(0, Math.Max(0, eventPath.LastIndexOf('/'))).Split('/');
            return Array.Exists(folders, f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
        }

        internal bool IsAncestorOf(BusData other) =>
            other != this && (Key == "bus:" || other.Key.StartsWith(Key + "/", StringComparison.OrdinalIgnoreCase));
    }

    internal sealed class EventData
    {
        internal string Path;
        internal float Volume = 1;
        internal bool Released;
        internal readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        int frame;

        internal PLAYBACK_STATE State
        {
            get
            {
                if (Time.frameCount > frame)
                {
                    if (state == PLAYBACK_STATE.STARTING) state = PLAYBACK_STATE.PLAYING;
                    else if (state == PLAYBACK_STATE.STOPPING) state = PLAYBACK_STATE.STOPPED;
                }
                return state;
            }
            set
            {
                state = value;
                frame = Time.frameCount;
            }
        }

        internal bool Alive => !(Released && State == PLAYBACK_STATE.STOPPED);

        internal void Stop(STOP_MODE mode)
        {
            if (State == PLAYBACK_STATE.STOPPED) return;
            State = mode == STOP_MODE.IMMEDIATE ? PLAYBACK_STATE.STOPPED : PLAYBACK_STATE.STOPPING;
        }
    }

    public struct Bus
    {
        internal BusData data;

        internal Bus(BusData data)
        {
            this.data = data;
        }

        public bool isValid() => data != null;

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = finalvolume = 0;
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            volume = data.Volume;
            finalvolume = data.Mute ? 0 : data.Volume;
            foreach (BusData parent in StandInAudio.Buses.Values)
                if (parent.IsAncestorOf(data)) finalvolume *= parent.Mute ? 0 : parent.Volume;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            data.Volume = volume;
            return RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            data.Mute = mute;
            return RESULT.OK;
        }

        public RESULT getMute(out bool mute)
        {
            mute = data != null && data.Mute;
            return data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            data.Paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            paused = data != null && data.Paused;
            return data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (data == null) return RESULT.ERR_INVALID_HANDLE;
            foreach (EventData e in StandInAudio.Instances)
                if (data.Covers(e.Path)) e.Stop(mode);
            return RESULT.OK;
        }
    }

    public struct EventInstance
    {
        internal EventData data;

        internal EventInstance(EventData data)
        {
            this.data = data;
        }

        public bool isValid() => data != null && data.Alive;

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            data.State = PLAYBACK_STATE.STARTING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            data.Stop(mode);
            return RESULT.OK;
        }

        /// <summary>Marks the instance for destruction once it has stopped; a stopped one is invalid at once.</summary>
        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            data.Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? data.State : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            data.Volume = volume;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            // Any name is accepted and stored here, while FMOD returns an error for a parameter
            // name that the event does not define.
            data.Parameters[name] = value;
            return RESULT.OK;
        }

        /// <summary>Only a parameter that has been given a value exists on the instance.</summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = default;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            // A parameter that the event defines but that has never been set gives an error here,
            // while FMOD finds it and reports its default value.
            if (!data.Parameters.ContainsKey(name)) return RESULT.ERR_EVENT_NOTFOUND;
            instance = new ParameterInstance(data, name);
            return RESULT.OK;
        }
    }

    public struct ParameterInstance
    {
        readonly EventData owner;
        readonly string name;

        internal ParameterInstance(EventData owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public bool isValid() => owner != null && owner.Alive;

        public RESULT getValue(out float value)
        {
            value = 0;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            value = owner.Parameters[name];
            return RESULT.OK;
        }
    }
}
