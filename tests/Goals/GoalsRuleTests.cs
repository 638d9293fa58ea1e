/*
 * Checks the rules beneath goals, missions, medals and achievements. Each test builds a mission
 * and a survival scene through the GoalsWorld helpers, then drives the day with EndTheDay or a
 * frame step. Goals enter the GoalManager, are evaluated when the end-of-day listeners run, and
 * are read back from its active, achieved and failed lists. Medal checks call Mission and
 * MissionManagerData directly. Several tests expect an error to leave state untouched, so the
 * order in which the mission, the scene and the goals are created matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Xunit;

namespace Lanterix.Tests.Goals
{
    /// <summary>The rules and error paths the goal, mission and medal jobs rest on.</summary>
    public class GoalsRuleTests : GoalsWorld
    {
        /// <summary>
        /// Checks two failure paths of goal evaluation: a goal with no start node, and one whose
        /// finish node has nothing wired after it.
        /// </summary>
        [Fact]
        public void AGoalGraphWithoutAStartNodeOrWithAnUnwiredFinishThrowsAndLeavesTheGoalActive()
        {
            // The graph starts as Start -> FinishGoalNode -> EndFlow. The following steps remove
            // the EndFlow node and the finish node's outgoing link, so the finish node, now last
            // in the list, ends the chain unwired.
            Goal unwired = MakeGoal("goal_unwired", 0, Make<FinishGoalNode>());
            unwired.nodes.RemoveAll(n => n is EndFlowNode);
            unwired.nodes.Last().Outputs[0].RemoveConnection();
            // Make does not set the finish node's goal the way Finishing does, so it is pointed
            // back at this goal here.
            SetField(unwired.nodes.Last(), "_goal", unwired);
            Missions(new List<MedalRequirement>(), unwired);
            Scene(MakeGoal("goal_personal"));

            // A freshly created Goal has had no StartNode created in it, so ExecuteStart is
            // expected to throw NodeNotFoundException.
            Assert.Throws<NodeNotFoundException>(() => ScriptableObject.CreateInstance<Goal>().ExecuteStart());
            // Evaluating the unwired goal at the end of the day is expected to throw, and the next
            // assert checks that the goal is still active rather than moved to the achieved or
            // failed list.
            Assert.Throws<LanterixNodeExecutionException>(EndTheDay);
            Assert.Contains(unwired, Goals.ActiveGoals);
        }

        [Fact]
        public void AchievedGoalsAreNumberedByArrivalWithinPriorityAndListedNewestFirst()
        {
            // Trace: first (priority 0) and urgent (priority 5) both finish at the first end of
            // day and are expected to get Order 1 and 2. second is added afterwards, finishes at
            // the second end of day and gets 3.
            Goal first = Finishing("goal_first", true), urgent = Finishing("goal_urgent", true, 5), second = Finishing("goal_second", true);
            Missions(new List<MedalRequirement>(), first, urgent);
            Scene(MakeGoal("goal_personal"));
            EndTheDay();

            Goals.AddActiveGoal(second);
            EndTheDay();

            // AchievedGoals is expected newest first, that is by Order descending: second 3,
            // urgent 2, first 1.
            Assert.Equal(new[] { second, urgent, first }, Goals.AchievedGoals);
            Assert.Equal(new[] { 3, 2, 1 }, Goals.AchievedGoals.Select(g => g.Order));
        }

        [Fact]
        public void AfterAResetTheEndOfDayEvaluatesOnlyTheGoalsAddedSince()
        {
            // old would fail if evaluated, but it reaches the goals only through the mission,
            // before the reset.
            Goal old = Finishing("goal_old", false), fresh = Finishing("goal_fresh", true);
            Missions(new List<MedalRequirement>(), old);
            Scene(MakeGoal("goal_personal"));

            // ResetGame runs before any end of day, so the later evaluation is expected to see
            // only fresh, and FailedGoals stays empty.
            Save.ResetGame();
            Goals.AddActiveGoal(fresh);
            EndTheDay();

            Assert.Equal(new[] { fresh }, Goals.AchievedGoals);
            Assert.Empty(Goals.FailedGoals);
        }

        [Fact]
        public void TheGlowShowsTheFirstNewGoalOfADayAndNeverForADeadCaptain()
        {
            Missions(new List<MedalRequirement>());
            Scene(MakeGoal("goal_personal"));
            bool GlowsOnAdding(string goal)
            {
                // Hiding the glow and stepping a frame makes each call start unlit, so Visible
                // reflects only the goal added in this call.
                Glow.Hide();
                EngineLoop.Step();
                Goals.AddActiveGoal(MakeGoal(goal));
                return Glow.Visible;
            }

            // A goal added on the scene's starting day does not light the glow; the first one
            // added after an end of day does.
            Assert.False(GlowsOnAdding("goal_same_day"));
            EndTheDay();
            Assert.True(GlowsOnAdding("goal_next_day"));
            EndTheDay();
            // A status with _isDead true on the captain keeps the glow dark even on a new day.
            CharacterManager.Instance.GetCharacterList().GetCaptain().RuntimeData.CurrentStatuses.Add(Set(ScriptableObject.CreateInstance<CharacterStatus>(), "_isDead", true));
            Assert.False(GlowsOnAdding("goal_dead_captain"));
            // The count is the three added goals plus the captain's personal goal, so an unlit
            // glow did not mean a goal was dropped.
            Assert.Equal(4, Goals.ActiveGoals.Count);
        }

        [Fact]
        public void EachFilterNodeKeepsTheEntriesItsSettingPicks()
        {
            Missions(new List<MedalRequirement>());
            Scene(MakeGoal("goal_personal"));
            var hungry = Set(ScriptableObject.CreateInstance<CharacterStatus>(), "_guid", "status_hungry");
            var strength = Set(ScriptableObject.CreateInstance<CharacterAttribute>(), "_guid", "attr_str");
            var forest = ScriptableObject.CreateInstance<ExpeditionDestination>();
            SetField(forest.StaticData, "_id", "dst_forest");
            // Two status_hungry entries (one gained, one lost) and one status_sick; two forest
            // expeditions (one successful) and one cave; one repair and one upgrade; tests on
            // attr_str and attr_int.
            Stats.CharacterStatusChangeStatsEntries.AddRange(new[] { ("status_hungry", true), ("status_hungry", false), ("status_sick", true) }
                .Select(s => new CharacterStatusChangeStatsEntry { ChangedStatusId = s.Item1, StatusGained = s.Item2 }));
            Stats.ExpeditionStatsEntries.AddRange(new[] { ("dst_forest", true), ("dst_forest", false), ("dst_cave", true) }
                .Select(e => new ExpeditionStatsEntry { DestinationId = e.Item1, IsSuccessful = e.Item2 }));
            Stats.SystemUpgradeEntries.AddRange(new[] { EPlannedCraftingAction.REPAIR, EPlannedCraftingAction.UPGRADE }.Select(a => new ShipSystemUpgradeStatsEntry { Action = a }));
            Stats.TestStatsEntries.AddRange(new[] { "attr_str", "attr_int" }.Select(a => new TestStatsEntry { TestedAttributeId = a }));
            Goal canvas = MakeGoal("goal_stats");
            // Connects a new entries node's first output to the filter's first input, then counts
            // the list that the filter's output 0 yields when evaluated with the stats goal as
            // canvas.
            int Count<TEntries>(LanterixNode filter) where TEntries : LanterixNode
            {
                Make<TEntries>().Outputs[0].ApplyConnection(filter.Inputs[0]);
                return filter.GetValueWithErrorHandling<System.Collections.IList>(0, canvas).Count;
            }

            // Expected, traced from the entries above: hungry 2, status lost 1, successful 2
            // (forest, cave), unsuccessful 1, forest 2, unique destinations 2, upgrades 1,
            // strength tests 1.
            Assert.Equal(new[] { 2, 1, 2, 1, 2, 2, 1, 1 }, new[]
            {
                Count<CharacterStatusChangeEntriesNode>(Make<FilterStatusNode>("_filterForStatus", hungry)),
                Count<CharacterStatusChangeEntriesNode>(Make<FilterStatusGainedNode>("_filterForStatusGained", false)),
                Count<ExpeditionEntriesNode>(Make<FilterSuccessfulExpeditionsNode>("_isSuccessful", true)),
                Count<ExpeditionEntriesNode>(Make<FilterSuccessfulExpeditionsNode>("_isSuccessful", false)),
                Count<ExpeditionEntriesNode>(Make<FilterDestinationExpeditionNode>("_destination", forest)),
                Count<ExpeditionEntriesNode>(Make<FilterDestinationExpeditionNode>("_uniques", true)),
                Count<ShipSystemEntriesNode>(Make<FilterShipSystemOperationNode>("_operation", EPlannedCraftingAction.UPGRADE)),
                Count<AttributesEntiresNode>(Make<FilterTestStatNode>("_characterAttribute", strength)),
            });
        }

        [Fact]
        public void MedalsAreCountedOverEveryMissionListAndARequirementOnAnUncountedMedalThrows()
        {
            // silver is rewarded by no mission, so it never appears as a key in the medal stats.
            Medal silver = Named(ScriptableObject.CreateInstance<Medal>(), "silver");
            Goal won = MakeGoal("goal_won"), other = MakeGoal("goal_other");
            Missions(new List<MedalRequirement>(), won, other);
            // A second mission also rewards gold for won and has no requirements.
            Mission second = Set(ScriptableObject.CreateInstance<Mission>(), "_saveEvent", Save, "_goals", new List<MedalReward> { new MedalReward { Goal = won, Medal = Gold } },
                "_requirements", new List<MedalRequirement>());
            second.Register();
            // The two missions sit in separate mission lists, so every count must span both lists.
            SetField(MissionData, "_missionsLists", new List<MissionList> { Set(ScriptableObject.CreateInstance<MissionList>(), "_missions", new List<Mission> { Mission }),
                Set(ScriptableObject.CreateInstance<MissionList>(), "_missions", new List<Mission> { second }) });
            Mission locked = Set(ScriptableObject.CreateInstance<Mission>(), "_requirements", new List<MedalRequirement> { new MedalRequirement { Medal = silver, Number = 1 } });

            Mission.UnlockMedal(won);
            second.UnlockMedal(won);

            // Both missions unlocked gold, so 2 are earned. The first mission offers gold for won
            // and other and the second for won, so 3 exist in total.
            Assert.Equal(2, MissionData.GetMedalsStats()["gold"]);
            Assert.Equal(3, MissionData.GetTotalMedalsCount()["gold"]);
            Assert.True(second.IsUnlocked(MissionData.GetMedalsStats()));
            // locked requires one silver, and silver is not a key in the stats, so the lookup is
            // expected to throw KeyNotFoundException instead of reporting the mission as locked.
            Assert.Throws<KeyNotFoundException>(() => locked.IsUnlocked(MissionData.GetMedalsStats()));
        }

        [Fact]
        public void TheMedalIconShowsAnEarlierMedalInWhiteAndHidesPastTheMissionsGoals()
        {
            Set(Gold, "_iconWhite", new Sprite());
            Missions(new List<MedalRequirement>(), MakeGoal("goal_won"));
            Scene(MakeGoal("goal_personal"));
            // The medal is unlocked and the mission's status checked before the icons exist, so
            // the medal counts as earned earlier, not now.
            MissionManager.Instance.UnlockMedal(Mission.Goals[0].Goal);
            Mission.CheckMissionMedalStatus();
            var icons = new GameObject("Icons");
            icons.SetActive(false);
            UnityEngine.UI.Image plain = Image("Medal"), now = Image("Medal now");
            MedalIconController earlier = Set(icons.AddComponent<MedalIconController>(), "_medalImage", plain, "_medalAchievedNow", now, "_medalName", Text("Goal"));
            // Index 1 lies past the mission's single goal, so this icon is expected to hide its
            // GameObject.
            MedalIconController past = Set(new GameObject("Past").AddComponent<MedalIconController>(), "_medalIndex", 1);
            icons.SetActive(true);
            EngineLoop.Step();

            Assert.True(plain.enabled && !now.enabled);
            Assert.Same(Gold.IconWhite, plain.sprite);
            Assert.False(past.gameObject.activeSelf);
        }

        [Fact]
        public void AnAchievementUnlocksOnlyAtItsMaximumAndASteamUnlockComesBackToTheLocalFlag()
        {
            // A fresh suffix keeps these Steam achievement ids from matching ones set in other
            // runs.
            string run = Guid.NewGuid().ToString("N");
            Achievement partial = Set(ScriptableObject.CreateInstance<Achievement>(), "_steamID", "partial" + run);
            Achievement elsewhere = Set(ScriptableObject.CreateInstance<Achievement>(), "_steamID", "elsewhere" + run);
            // elsewhere is unlocked on Steam only, never through AchievementsSystem.
            Steamworks.SteamUserStats.SetAchievement(elsewhere.SteamId);

            // Progress of 2 out of 3 is below the maximum, so partial stays locked.
            AchievementsSystem.ProgressAchievement(partial, 2, 3);
            var go = new GameObject("Achievements");
            go.SetActive(false);
            // The connection list is an empty list of the manager's non-public nested type, built
            // by reflection because that type cannot be named here.
            Set(go.AddComponent<AchievementManager>(), "_achievementsList", new List<Achievement> { partial, elsewhere },
                "_goalAchievementConnections", Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(AchievementManager).GetNestedType("GoalAchievementConnection", System.Reflection.BindingFlags.NonPublic))));
            go.SetActive(true);
            EngineLoop.Step();

            Assert.False(partial.IsAchieved || AchievementsSystem.IsAchievementUnlocked(partial));
            // Starting the manager is expected to copy the Steam unlock into elsewhere's local
            // IsAchieved flag.
            Assert.True(elsewhere.IsAchieved);
        }

        [Fact]
        public void SavedDataWithoutMedalsOrCurrentMissionKeepsWhatIsSet()
        {
            Missions(new List<MedalRequirement>(), MakeGoal("goal_won"));
            Mission.UnlockMedal(Mission.Goals[0].Goal);

            // An empty Medals array is expected to leave the medal unlocked above in place.
            Mission.Deserialize("{\"Medals\":[]}");
            // An empty current-mission value is expected to keep the CurrentMission that Missions
            // set.
            MissionData.Deserialize("{\"Value\":\"\"}");

            Assert.True(Mission.RuntimeData.Medals[0].IsAchieved);
            Assert.Same(Mission, MissionData.CurrentMission);
        }
    }
}
