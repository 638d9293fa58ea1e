/*
 * Checks the rules and error paths under the shared-layer jobs: the game session as the one
 * instance that outlives a scene load while a manager does not, timers scaled by their multiplier
 * and by Time.timeScale, the errors for missing timers and play sessions, a load of a missing save
 * that leaves data untouched, a refused duplicate save id, GUID settings taken from an asset, and
 * which value types a state machine keeps. Each test builds its world with the same inherited
 * helpers and steps, and reads the messages the code reports through Errors.
 */
using RG.Core.Base;
using RG.Core.Data.Specialisations;
using RG.Core.Extensions;
using RG.Core.Flow.Abstractions;
using RG.Core.Flow.Specialisations;
using RG.Core.GUID;
using RG.Core.SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Lanterix.Tests.Core
{
    /// <summary>The rules and error paths the jobs of the shared layer rest on.</summary>
    public class CoreRuleTests : CoreWorld
    {
        [Fact]
        public void GameSessionIsTheFoundSingletonAndOutlivesSceneLoads()
        {
            TimeManager time = Managers();
            GameSession game = Add<GameSession>("Game");
            game.Data = Data<GameSessionData>();
            EngineLoop.Step();

            Assert.Same(game, GameSession.TheInstance);
            // Searching from another object's GameObject finds the session through its ISession
            // interface.
            Assert.Same(game, time.gameObject.FindInterfaceObject<ISession>());
            // No play session was spawned, so both calls fail and report their errors in this
            // order.
            Assert.False(game.StartPlaySession());
            Assert.False(game.EndPlaySession());
            Assert.Equal(new[] { "Play session to start not found.", "Play session to end not found." }, Errors);

            SceneManager.LoadScene("Next");
            EngineLoop.Step();
            Assert.True(game != null);
            // The TimeManager made by Managers does not survive the load, while the game session
            // does.
            Assert.True(time == null);
        }

        [Fact]
        public void TimersFollowTheirMultiplierAndTheTimeScale()
        {
            TimeManager time = Managers();
            // With multiplier 2, the first half second counts as 1; at time scale 0 the second
            // step adds nothing, so the timer ends at 1.
            time.AddTimer("Fast", false, 0f, 2f);
            EngineLoop.Step(0.5f);
            Time.timeScale = 0f;
            EngineLoop.Step(0.5f);

            Assert.Equal(1f, time.GetTime("Fast"), 4);
            Assert.True(time.IsLater("Fast", 0.9f) && time.IsEarlier("Fast", 1.1f));
            // For a timer that does not exist, both comparisons give false whatever the bound.
            Assert.False(time.IsLater("None", -1f) || time.IsEarlier("None", 1f));
            Assert.False(time.RemoveTimer("None"));
            Assert.Contains("Timer None does not exist.", Errors);
        }

        [Fact]
        public void StorageReportsAMissingFileAndLeavesTheDataAsItIs()
        {
            StorageDataManager storage = Add<StorageDataManager>("Storage");
            var save = Data<SaveEvent>("{\"_dataTag\":\"progress\"}");
            storage.SaveEventList.Add(save);
            var score = new Score();
            save.RegisterListener(score);
            storage.Initialize(new ConsoleUser(1), () => { });
            // Left nullable, so a null result would show the callback never ran.
            StorageDataManager.ESaveFileExists? exists = null;
            bool loaded = false;

            score.Value = 3;
            storage.ExistsAsync("progress", r => exists = r);
            // Loading a missing file still calls back, and the score keeps the 3 set before it.
            storage.Load("progress", () => loaded = true);

            Assert.Equal(StorageDataManager.ESaveFileExists.NotExists, exists);
            Assert.True(loaded);
            Assert.Equal(3, score.Value);
        }

        [Fact]
        public void ASaveEventRefusesASecondObjectWithTheSameId()
        {
            var save = Data<SaveEvent>("{\"_dataTag\":\"progress\"}");
            var first = new Score { Value = 5 };
            save.RegisterListener(first);
            first.Value = 5;
            // The new Score has the same id "score", so it is refused with one error and the first
            // keeps its place.
            save.RegisterListener(new Score());

            Assert.Equal("There is an object with this ID: score", Assert.Single(Errors));
            // The collected data is keyed by object id, with a SAVE_VERSION entry added beside the
            // objects.
            Assert.Equal("{score:{\"Value\":5},SAVE_VERSION:{\"Version\":1}}", save.CollectData());
        }

        [Fact]
        public void GuidSettingsComeFromTheirAssetWhenOneExists()
        {
            // Stored under this asset name, the settings replace the defaults: with all characters
            // allowed a space passes, yet an empty name still fails.
            EngineLoop.Assets["GuidManagerSettings"] = Data<GuidManagerSettings>("{\"_allowAllCharacters\":true}");

            Assert.True(GuidManager.VerifyGuidName("deck 01"));
            Assert.False(GuidManager.VerifyGuidName(""));
        }

        [Fact]
        public void StateMachineValuesKeepStringsIntsAndFloatsOnly()
        {
            var go = new GameObject("FSM");
            go.SetActive(false);
            BasicFSM fsm = go.AddComponent<BasicFSM>();
            fsm.Data = Data<BasicFSMData>();
            var machine = new BasicStateMachine();
            machine.AssignMachine(fsm);

            // Strings and floats are kept; a bool is refused, and reading it back, or reading a
            // name never set, gives the type's default.
            Assert.True(machine.SetValue("name", "Ada") && machine.SetValue("speed", 1.5f));
            Assert.False(machine.SetValue("alive", true));
            Assert.Equal("Ada", machine.GetValue<string>("name"));
            Assert.Equal(1.5f, machine.GetValue<float>("speed"));
            Assert.False(machine.GetValue<bool>("alive"));
            Assert.Null(machine.GetValue<string>("missing"));
        }
    }
}
