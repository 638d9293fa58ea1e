/*
 * Runs one job of each shared-layer class and checks its result: spawning, starting and ending a
 * play session, named timers, a state machine driven by values, logging into the console's file,
 * profiles, an encrypted save and load, GUID name checks and localization. Each test builds its
 * objects with helpers it inherits (Managers, Add, Data) and moves the world on with
 * EngineLoop.Step, whose argument acts as the frame's time: two steps of 0.5 give a timer 1.
 * Outcomes come from return values, from the Logs and Errors the engine collects, and from files
 * in Application.persistentDataPath or Steam remote storage.
 */
using System.IO;
using System.Text;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Specialisations;
using RG.Core.GUID;
using RG.Core.SaveSystem;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Lanterix.Tests.Core
{
    /// <summary>The jobs of the shared layer, one test each.</summary>
    public class CoreJobTests : CoreWorld
    {
        [Fact]
        public void GameSessionSpawnsStartsAndEndsAPlaySession()
        {
            // Calls is static, so entries left by an earlier test must go before the exact
            // sequence below is checked.
            TestPlaySession.Calls.Clear();
            Managers();
            TestGameSession game = Add<TestGameSession>("Game");
            game.Data = Data<GameSessionData>();
            var template = new GameObject("PlayTemplate");
            // Kept inactive, the template is only a source to copy; the copy the session spawns is
            // the one found under the game at the end.
            template.SetActive(false);
            template.AddComponent<TestPlaySession>().Data = Data<PlaySessionData>();
            // The step lets the objects added above start before the session is asked to spawn.
            EngineLoop.Step();

            Assert.True(game.SpawnPlaySession(template));
            Assert.True(game.StartPlaySession());
            game.EndGame();

            // EndGame ends the running play session first, so "play end" comes before "game end".
            Assert.Equal(new[] { "play start", "play end", "game end" }, TestPlaySession.Calls);
            // GetComponentInChildren(true) also searches inactive children, so the check holds
            // whether or not the spawned copy is active.
            Assert.Same(game.transform, game.GetComponentInChildren<TestPlaySession>(true).transform.parent);
        }

        [Fact]
        public void TimeManagerRunsNamedTimersAndRefusesATakenId()
        {
            TimeManager time = Managers();
            // This half second passes before any timer exists, so Round counts only the two later
            // steps: 0.5 + 0.5 = 1.
            EngineLoop.Step(0.5f);

            Assert.True(time.AddTimer("Round"));
            // Frozen starts at 2 with the flag set and still reads exactly 2 after a second of
            // steps, so the flag keeps it from advancing.
            Assert.True(time.AddTimer("Frozen", true, 2f));
            EngineLoop.Step(0.5f);
            EngineLoop.Step(0.5f);

            // The last argument compares to 4 decimal places, which allows for rounding in the
            // summed frame times.
            Assert.Equal(1f, time.GetTime("Round"), 4);
            Assert.Equal(2f, time.GetTime("Frozen"));
            Assert.False(time.AddTimer("Round"));
            Assert.Contains("Timer Round already exists.", Errors);
            Assert.True(time.RemoveTimer("Round"));
            // After removal, asking for the timer gives 0 rather than an error.
            Assert.Equal(0f, time.GetTime("Round"));
        }

        [Fact]
        public void BasicFSMMovesToTheStateItsValuesAllowAndKeepsThem()
        {
            // Each state names the phase it belongs to: Idle at 0, Run at 1.
            var idle = Data<PhaseState>("{\"_stateId\":\"Idle\",\"Phase\":0}");
            var run = Data<PhaseState>("{\"_stateId\":\"Run\",\"Phase\":1}");
            var data = Data<BasicFSMData>();
            SetField(data, "_states", new BasicState[] { idle, run });
            var go = new GameObject("FSM");
            go.SetActive(false);
            BasicFSM fsm = go.AddComponent<BasicFSM>();
            fsm.Data = data;
            var machine = new BasicStateMachine();
            machine.AssignMachine(fsm);
            // The value can be set while the object is still inactive; phase 2 matches neither
            // state, so after the first step no state is current.
            Assert.True(machine.SetValue("phase", 2));
            go.SetActive(true);

            EngineLoop.Step(1f);
            Assert.Null(machine.CurrentStateName);

            Assert.True(machine.SetValue("phase", 0));
            EngineLoop.Step(1f);
            Assert.Equal("Idle", machine.CurrentStateName);

            Assert.True(machine.SetValue("phase", 1));
            EngineLoop.Step(1f);
            Assert.Equal("Run", machine.CurrentStateName);
            // Entering Run leaves Idle inactive, so only one state is active at a time.
            Assert.False(idle.Active);
            Assert.True(run.Active);
            // The transition leaves the value that caused it unchanged.
            Assert.Equal(1, machine.GetValue<int>("phase"));
        }

        [Fact]
        public void DebugManagerLogsToTheEngineUntilTheConsoleTakesOver()
        {
            var go = new GameObject("Log");
            go.AddComponent<DebugManager>();
            ConsoleManager console = go.AddComponent<ConsoleManager>();
            console.Data = Data<ConsoleData>();

            // Logged before the first step, this message reaches the engine log; after the console
            // has started, messages go only to its file, so Logs keeps just this one and Errors
            // stays empty even after LogErrorFormat.
            DebugManager.Log("before start");
            EngineLoop.Step();
            DebugManager.Log("hello");
            // Passing the console as context adds its object's name, giving "careful (Log)".
            DebugManager.LogWarning("careful", console);
            // The format fills {0} with 7, giving "bad 7"; the null context adds no name.
            DebugManager.LogErrorFormat("bad {0}", null, 7);
            console.ExportLog();

            Assert.Equal(new[] { "before start" }, Logs);
            Assert.Empty(Errors);
            Assert.Equal(new[] { "[Info] hello", "[Warning] careful (Log)", "[Error] bad 7" },
                File.ReadAllLines(Path.Combine(Application.persistentDataPath, "console.log")));
        }

        [Fact]
        public void ProfileManagerAddsFindsAndRemovesAProfile()
        {
            ProfileManager profiles = Add<ProfileManager>("Profiles");
            profiles.Data = Data<ProfileCollectionData>();
            // The local function builds a new object with the same two ids on each call, so the
            // second AddProfile is refused as a duplicate by value, not by reference.
            ProfileData Profile() => JsonUtility.FromJson<ProfileData>("{\"_playerGameId\":\"anna\",\"_playerSystemId\":\"steam-1\"}");
            ProfileData anna = Profile();

            Assert.True(profiles.AddProfile(anna));
            Assert.False(profiles.AddProfile(Profile()));
            Assert.Same(anna, profiles.GetProfile("anna"));
            // A matching game id with another system id finds nothing, so both ids must match when
            // the second is given.
            Assert.Null(profiles.GetProfile("anna", "steam-2"));
            Assert.True(profiles.SelectProfile("anna"));
            Assert.Same(anna, profiles.CurrentProfile);
            Assert.True(profiles.RemoveProfile("anna", "steam-1"));
            Assert.Null(profiles.GetProfile("anna"));
            Assert.False(profiles.RemoveProfile("anna"));
        }

        [Fact]
        public void StorageSavesASaveEventEncryptedAndLoadsItBack()
        {
            StorageDataManager storage = Add<StorageDataManager>("Storage");
            var save = Data<SaveEvent>("{\"_dataTag\":\"progress\"}");
            storage.SaveEventList.Add(save);
            var score = new Score();
            save.RegisterListener(score);
            bool initialized = false, saved = false, loaded = false;
            // No step runs between these calls and the final assertions, so the initialize, save
            // and load callbacks have all run by the time they are checked.
            storage.Initialize(new ConsoleUser(1), () => initialized = true);

            score.Value = 7;
            storage.Save("progress", () => saved = true, null);
            // The raw file is read back from Steam remote storage so its bytes can be checked
            // apart from loading.
            var stored = new byte[SteamRemoteStorage.GetFileSize("progress")];
            SteamRemoteStorage.FileRead("progress", stored, stored.Length);
            score.Value = 0;
            storage.Load("progress", () => loaded = true);

            Assert.True(initialized && saved && loaded);
            // The field name "Value" does not appear in the stored bytes, so they are not plain
            // JSON.
            Assert.DoesNotContain("Value", Encoding.ASCII.GetString(stored));
            // Loading puts back the 7 saved before the score was reset to 0.
            Assert.Equal(7, score.Value);
            Assert.Equal(1, save.SaveVersion);
            Assert.Empty(Errors);
        }

        [Fact]
        public void GuidNamesFollowTheSettingsPattern()
        {
            Assert.True(GuidManager.VerifyGuidName("deck_01-a"));
            // A Guid that a data asset holds passes the same check.
            Assert.True(GuidManager.VerifyGuidName(Data<PhaseState>().Guid));
            // A space fails under the default settings; CoreRuleTests shows the same name passing
            // once the settings allow all characters.
            Assert.False(GuidManager.VerifyGuidName("deck 01"));
            Assert.False(GuidManager.VerifyGuidName(""));
            Assert.False(GuidManager.VerifyGuidName(null));
        }

        [Fact]
        public void LocalizationManagerSwitchesAmongItsLanguagesOnly()
        {
            Add<DebugManager>("Debug");
            TestLocalizationManager localization = Add<TestLocalizationManager>("Localization");
            // Each term's values follow the order of the supported languages: "Hello" for en,
            // "Czesc" for pl.
            localization.Data = Data<LocalizationData>(
                "{\"_supportedLanguages\":[\"en\",\"pl\"],\"_terms\":[{\"Key\":\"hello\",\"Values\":[\"Hello\",\"Czesc\"]}]}");

            // Before any SetLanguage call, the first supported language is used.
            Assert.Equal("Hello", LocalizationManager.Localize("hello"));
            Assert.True(localization.SetLanguage("pl"));
            Assert.Equal("Czesc", localization.GetValue("hello"));
            // The check is case-sensitive: "PL" is refused and the language stays pl, as the next
            // assertion shows.
            Assert.False(localization.SetLanguage("PL"));
            Assert.Contains("Language PL is not supported.", Errors);
            Assert.Equal("Czesc", LocalizationManager.Localize("hello"));
            // An unknown key comes back unchanged.
            Assert.Equal("bye", localization.GetValue("bye"));
        }
    }
}
