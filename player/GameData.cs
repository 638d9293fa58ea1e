/*
 * Builds the scriptable objects that the Startup and Menu scene builders wire into their
 * components, in dependency order. The three save events come first, then the variables and
 * characters that save through them, then the lists, missions and managers that point back at
 * those objects, and last the content-pack descriptions and their atlas entries in
 * EngineLoop.Assets. Each Asset fill runs before the object wakes, so anything a fill refers to
 * must already exist. Game.Install makes one instance and hands it to each scene builder, so every
 * scene build shares these objects.
 */
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.U2D;
using static LanterixPlayer.Serialized;

namespace LanterixPlayer
{
    /// <summary>
    /// The project's assets that the scenes on the start's path refer to, as the engine loads them (each wakes with its
    /// serialized values, so the savable ones register with their save events at once), and the content packs' atlases
    /// registered in EngineLoop.Assets as blank placeholders inside their bundles.
    /// </summary>
    public sealed class GameData
    {
        /// <summary>
        /// Each name yields one entry in both platform pack lists and one atlas under the key
        /// lowercased name, a slash, then the name: "Common" gives "common/Common", whose folder
        /// part matches the bundle Name "common" set in Packs.
        /// </summary>
        public static readonly string[] PackNames = { "Common", "Menu", "Scavenge", "Survival" };

        /// <summary>
        /// GameSave backs the tutorial and survival-only flags, the character list, the mission
        /// manager data, the survival data and the scheduler. GlobalData backs tutorial completion,
        /// continue availability, first menu visit, the previous captain, the per-character
        /// availability flags and every mission.
        /// </summary>
        public SaveEvent Settings, GlobalData, GameSave;
        public SettingsSO SettingsAsset;
        public GlobalBoolVariable ItsTutorial, TutorialCompleted, ContinueAvailable, OnlySurvival, MenuFirstTime;
        public GlobalIntVariable PreviousCaptain;
        public EndOfDayListenerList EndOfDay;
        public Character[] Characters;
        /// <summary>
        /// Parallel to Characters: index i is the flag named after Characters[i] plus "Available",
        /// such as "AvaAvailable", and MenuScene pairs the two arrays by that same index.
        /// </summary>
        public GlobalBoolVariable[] CharactersAvailable;
        public CharacterSet AllCharacters;
        public CharacterList CharacterList;
        public Medal Medal;
        public Mission SurvivalMission;
        public List<Mission> Missions;
        public MissionList MissionList;
        public MissionManagerData MissionData;
        public SurvivalData SurvivalData;
        public Scheduler Scheduler;
        public SurvivalObjectsReferenceList References;
        public AvailableContentsPacks ContentWin, ContentOsx;

        public static GameData Create()
        {
            var d = new GameData();
            // The save events are made first because nearly every later asset takes one of them as
            // its save event; each event's data tag equals its asset name.
            d.Settings = Event(StorageDataManager.SETTINGS_FILENAME);
            d.GlobalData = Event(StorageDataManager.STATS_FILENAME);
            d.GameSave = Event("GameSave");
            d.SettingsAsset = Asset<SettingsSO>("Settings", s => s.SaveEvent = d.Settings);
            d.ItsTutorial = Bool("ItsTutorial", d.GameSave);
            d.OnlySurvival = Bool("OnlySurvival", d.GameSave);
            d.TutorialCompleted = Bool("TutorialCompleted", d.GlobalData);
            d.ContinueAvailable = Bool("ContinueAvailable", d.GlobalData);
            // MenuFirstTime starts true, while the other flags use the default of false.
            d.MenuFirstTime = Bool("MenuFirstTime", d.GlobalData, true);
            // Starts at -1, which matches no index of Characters (0 to 2).
            d.PreviousCaptain = Asset<GlobalIntVariable>("PreviousCaptain", v => v.Set("_saveEvent", d.GlobalData).Set("_initialValue", -1));

            // Made before CharacterList, whose fill takes it.
            d.EndOfDay = Asset<EndOfDayListenerList>("EndOfDayListenerList");
            // The order fixes the indexes: Ava 0, Bruno 1, Cleo 2. The missions below choose their
            // captains by these indexes.
            d.Characters = new[] { Cadet(d, "Ava", true), Cadet(d, "Bruno", false), Cadet(d, "Cleo", true) };
            d.CharactersAvailable = new GlobalBoolVariable[d.Characters.Length];
            for (int i = 0; i < d.Characters.Length; i++) d.CharactersAvailable[i] = Bool(d.Characters[i].name + "Available", d.GlobalData, true);
            d.AllCharacters = Asset<CharacterSet>("AllCharacters", s => s.Set("_characters", d.Characters));
            d.CharacterList = Asset<CharacterList>("CharacterList", l => l.Set("_saveEvent", d.GameSave).Set("_allCharacters", d.AllCharacters)
                .Set("_endOfDayListenerList", d.EndOfDay));

            d.Medal = Asset<Medal>("Medal", m => m.Set("_iconWhite", Art("MedalWhite")).Set("_menuIconNormal", Art("MedalNormal"))
                .Set("_menuIconNotAchieved", Art("MedalNotAchieved")));
            d.SurvivalMission = Mission(d, "SurvivalOnly", null, 0);
            // LastLight requires one medal. The other two pass 0, so Mission adds no requirement
            // for them.
            d.Missions = new List<Mission> { Mission(d, "FirstFlight", d.Characters[0], 0), Mission(d, "LongHaul", d.Characters[1], 0),
                Mission(d, "LastLight", d.Characters[2], 1) };
            d.MissionList = Asset<MissionList>("Missions", l => l.Set("_missions", d.Missions));
            // The manager data gets a list holding the single MissionList, plus the survival
            // mission, which is not part of that list.
            d.MissionData = Asset<MissionManagerData>("MissionManagerData", m => m.Set("_saveEvent", d.GameSave)
                .Set("_missionsLists", new List<MissionList> { d.MissionList }).Set("_survivalMission", d.SurvivalMission));
            d.SurvivalData = Asset<SurvivalData>("SurvivalData", s => s.Set("_saveEvent", d.GameSave));
            d.Scheduler = Asset<Scheduler>("Scheduler", s => s.Set("_saveEvent", d.GameSave).Set("_survivalData", d.SurvivalData));
            // Seven objects in this order: the three missions, then the survival mission (appended
            // by the initializer after the copy), then the three characters.
            var saved = new List<Object>(d.Missions) { d.SurvivalMission };
            saved.AddRange(d.Characters);
            d.References = Asset<SurvivalObjectsReferenceList>("SurvivalObjects", r => r.References = saved);
            // Set on GameSave directly rather than in a fill, since GameSave is made before this
            // list exists.
            d.GameSave.Set("_objectsReferenceList", d.References);

            d.ContentWin = Packs("AvailableContent_Win");
            d.ContentOsx = Packs("AvailableContent_Osx");
            // Each pack gets an empty atlas named after it, so "Menu" is stored under "menu/Menu".
            foreach (string pack in PackNames) EngineLoop.Assets[pack.ToLower() + "/" + pack] = new SpriteAtlas { name = pack };
            return d;
        }

        /// <summary>A blank placeholder sprite standing for a piece of art.</summary>
        public static Sprite Art(string name)
        {
            // A 1×1 texture, a rect covering all of it and a centred pivot.
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static SaveEvent Event(string tag) => Asset<SaveEvent>(tag, e => e.Set("_dataTag", tag));

        static GlobalBoolVariable Bool(string name, SaveEvent saveEvent, bool initial = false) =>
            Asset<GlobalBoolVariable>(name, v => v.Set("_saveEvent", saveEvent).Set("_initialValue", initial));

        /// <summary>
        /// Writes into the nested _staticData and its _icons, which the loader's defaults have
        /// filled before this fill runs. Icon sprites are named after the cadet and the field, such
        /// as "Ava_portraitIcon".
        /// </summary>
        static Character Cadet(GameData d, string name, bool female) => Asset<Character>(name, c =>
        {
            c.Set("_saveEvent", d.GameSave);
            object data = Get<object>(c, "_staticData");
            data.Set("_name", new I2.Loc.LocalizedString(name)).Set("_female", female);
            object icons = Get<object>(data, "_icons");
            foreach (string icon in new[] { "_journalIcon", "_cursorIcon", "_buttonIcon", "_deadIcon", "_disabledIcon", "_portraitIcon" })
                icons.Set(icon, Art(name + icon));
        });

        static Mission Mission(GameData d, string name, Character captain, int medalsRequired) => Asset<Mission>(name, m =>
        {
            // Every mission saves through GlobalData. A null captain turns on _setCaptainExternal,
            // so the survival mission takes its captain from elsewhere.
            m.Set("_saveEvent", d.GlobalData).Set("_name", new I2.Loc.LocalizedString(name)).Set("_image", Art(name))
                .Set("_description", new I2.Loc.LocalizedString(name + " description")).Set("_captain", captain)
                .Set("_setCaptainExternal", captain == null);
            // A mission without a captain gets no goal and no requirement.
            if (captain == null) return;
            Goal goal = Asset<Goal>(name + "Goal", g => g.Set("_name", new I2.Loc.LocalizedString(name + " goal")));
            // The goal asset is named after the mission plus "Goal", such as "FirstFlightGoal",
            // and pays the shared Medal.
            m.Goals.Add(new MedalReward { Goal = goal, Medal = d.Medal, DisplayTextBold = true });
            if (medalsRequired > 0) m.Requirements.Add(new MedalRequirement { Medal = d.Medal, Number = medalsRequired });
        });

        /// <summary>
        /// Both platform assets receive the same four entries. Each entry has empty event and deck
        /// lists and one atlas bundle named after the lowercased pack, under "/AssetBundles".
        /// </summary>
        static AvailableContentsPacks Packs(string name) => Asset<AvailableContentsPacks>(name, a =>
        {
            foreach (string pack in PackNames)
                a.AddEntry(new ContentPack(pack, true)
                {
                    Events = new List<AssetBundleData>(),
                    Decks = new List<AssetBundleData>(),
                    SpriteAtlases = new List<AssetBundleData> { new AssetBundleData { Name = pack.ToLower(), RelativePath = "/AssetBundles" } },
                });
        });
    }
}
