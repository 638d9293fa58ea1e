// Stand-in for the Steam platform (Steamworks.NET): it runs when its folder under
// Application.persistentDataPath can be made; remote storage keeps its files in that folder, user
// stats and achievements are kept in memory and stored in a file there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool running;

        internal static string Folder => Path.Combine(Application.persistentDataPath, "Steam");

        /// <summary>
        /// Init here only creates the remote-storage folder under the game's data path and reports
        /// whether that worked, unlike Steamworks, where Init connects to the running Steam client.
        /// </summary>
        public static bool Init()
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(Folder, "remote"));
                running = true;
            }
            catch (Exception e)
            {
                Debug.LogError("[Steamworks] " + e.Message);
            }
            return running;
        }

        public static bool IsSteamRunning() => running;
    }

    public static class SteamApps
    {
        /// <summary>The language set for the game on this machine: env LANTERIX_STEAM_LANGUAGE, else english.</summary>
        public static string GetCurrentGameLanguage() => Environment.GetEnvironmentVariable("LANTERIX_STEAM_LANGUAGE") ?? "english";
    }

    public static class SteamRemoteStorage
    {
        static string PathOf(string file) => Path.Combine(SteamAPI.Folder, "remote", file);

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            if (string.IsNullOrEmpty(pchFile) || cubData < 0 || cubData > pvData.Length) return false;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf(pchFile)));
                using (var stream = File.Create(PathOf(pchFile))) stream.Write(pvData, 0, cubData);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static int GetFileSize(string pchFile) => FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0;

        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            if (!FileExists(pchFile)) return 0;
            using (var stream = File.OpenRead(PathOf(pchFile)))
                return stream.Read(pvData, 0, Math.Min(cubDataToRead, pvData.Length));
        }

        public static bool FileExists(string pchFile) => !string.IsNullOrEmpty(pchFile) && File.Exists(PathOf(pchFile));

        /// <summary>The file's last write, in seconds since 1970 (UTC); 0 when there is no such file.</summary>
        public static long GetFileTimestamp(string pchFile) => FileExists(pchFile) ? new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(pchFile))).ToUnixTimeSeconds() : 0;

        public static bool FileDelete(string pchFile)
        {
            if (!FileExists(pchFile)) return false;
            File.Delete(PathOf(pchFile));
            return true;
        }
    }

    public static class SteamUserStats
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, float> floats;
        static HashSet<string> achievements;

        static string StatsFile => Path.Combine(SteamAPI.Folder, "stats.txt");

        /// <summary>Reads the stored stats and achievements, once; later calls keep what is in memory.</summary>
        public static bool RequestCurrentStats()
        {
            // Stats load at once from the local file here, unlike Steamworks, where
            // RequestCurrentStats only sends a request and the values arrive later through a
            // UserStatsReceived_t callback.
            if (ints != null) return true;
            ints = new Dictionary<string, int>();
            floats = new Dictionary<string, float>();
            achievements = new HashSet<string>();
            if (!File.Exists(StatsFile)) return true;
            foreach (string line in File.ReadAllLines(StatsFile))
            {
                string[] part = line.Split('\t');
                if (part[0] == "i") ints[part[1]] = int.Parse(part[2], CultureInfo.InvariantCulture);
                else if (part[0] == "f") floats[part[1]] = float.Parse(part[2], CultureInfo.InvariantCulture);
                else if (part[0] == "a") achievements.Add(part[1]);
            }
            return true;
        }

        public static bool StoreStats()
        {
            RequestCurrentStats();
            Directory.CreateDirectory(SteamAPI.Folder);
            var lines = new List<string>();
            foreach (var s in ints) lines.Add("i\t" + s.Key + "\t" + s.Value.ToString(CultureInfo.InvariantCulture));
            foreach (var s in floats) lines.Add("f\t" + s.Key + "\t" + s.Value.ToString("R", CultureInfo.InvariantCulture));
            foreach (string a in achievements) lines.Add("a\t" + a);
            File.WriteAllLines(StatsFile, lines);
            return true;
        }

        /// <summary>A stat it doesn't hold gives false and, as the platform does, writes nothing into pData.</summary>
        public static bool GetStat(string pchName, out int pData)
        {
            RequestCurrentStats();
            Unsafe.SkipInit(out pData);
            if (!ints.TryGetValue(pchName ?? "", out int held)) return false;
            pData = held;
            return true;
        }

        /// <summary>A stat it doesn't hold gives false and, as the platform does, writes nothing into pData.</summary>
        public static bool GetStat(string pchName, out float pData)
        {
            RequestCurrentStats();
            Unsafe.SkipInit(out pData);
            if (!floats.TryGetValue(pchName ?? "", out float held)) return false;
            pData = held;
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            RequestCurrentStats();
            // Any non-empty name is accepted and creates the stat, unlike Steamworks, which
            // returns false for a stat the app does not define.
            if (string.IsNullOrEmpty(pchName)) return false;
            ints[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            RequestCurrentStats();
            if (string.IsNullOrEmpty(pchName)) return false;
            floats[pchName] = fData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            RequestCurrentStats();
            pbAchieved = pchName != null && achievements.Contains(pchName);
            // An unknown name counts as a locked achievement and returns true here, whereas
            // Steamworks returns false for an achievement the app does not define.
            return !string.IsNullOrEmpty(pchName);
        }

        public static bool SetAchievement(string pchName)
        {
            RequestCurrentStats();
            if (string.IsNullOrEmpty(pchName)) return false;
            achievements.Add(pchName);
            return true;
        }

        /// <summary>Shows progress towards a locked achievement; nothing to show once it is unlocked.</summary>
        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            GetAchievement(pchName, out bool achieved);
            return !string.IsNullOrEmpty(pchName) && !achieved && nCurProgress < nMaxProgress;
        }
    }
}
