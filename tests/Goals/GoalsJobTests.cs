/*
 * Checks goals, missions and medals end to end: each test builds goals with their graphs, a
 * mission holding them and a goals scene, ends the day with EndTheDay, then asserts where each
 * goal went and what the goal panel, glow, achievements and medal views show. Graph nodes are made
 * directly and wired by port index, and views are built inactive so their serialized fields are in
 * place before they wake. Every test also requires Errors to stay empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Goals
{
    /// <summary>The jobs of goals, missions and medals, one test each.</summary>
    public class GoalsJobTests : GoalsWorld
    {
        [Fact]
        public void EndOfDayMovesFinishedGoalsToTheirListsAndThePanelAndGlowShowThem()
        {
            Goal personal = MakeGoal("goal_personal"), won = Finishing("goal_won", true), lost = Finishing("goal_lost", false);
            Missions(new List<MedalRequirement>(), won, lost);
            Scene(personal);
            // Before the day ends the personal goal and both mission goals are active, in that
            // order.
            Assert.Equal(new[] { personal, won, lost }, Goals.ActiveGoals);
            // The glow is hidden and a frame stepped first, so Visible afterwards comes from the
            // end of day.
            Glow.Hide();
            EngineLoop.Step();

            EndTheDay();

            Assert.Equal(new[] { personal }, Goals.ActiveGoals);
            Assert.Equal(new[] { won }, Goals.AchievedGoals);
            Assert.Equal(new[] { lost }, Goals.FailedGoals);
            Assert.True(won.IsAchieved && !lost.IsAchieved && Glow.Visible);
            Transform current = new GameObject("Current").transform, own = new GameObject("Personal").transform;
            // The prefab's Done and Fail children start inactive; View reads which one the panel
            // switched on.
            GameObject entry = EngineLoop.CreatePrefab("Goal", go => Set(go.AddComponent<SetGoalView>(), "_imgae", Child(go, "Icon").AddComponent<Image>(),
                "_text", Child(go, "Name").AddComponent<TextMeshProUGUI>(), "_done", Child(go, "Done", false), "_fail", Child(go, "Fail", false)));
            var panel = new GameObject("Goals panel");
            // Inactive while its fields are set, so the controller has them when it wakes.
            panel.SetActive(false);
            Set(panel.AddComponent<GoalsPanelController>(), "_currentGoals", current, "_personalGoal", own, "_goalPrefab", entry);
            panel.SetActive(true);

            // The personal container is read before the current one; the won goal shows done and
            // the lost one fail.
            Assert.Equal(new[] { "goal_personal", "goal_won done", "goal_lost fail" }, new[] { own, current }.SelectMany(p => p.GetComponentsInChildren<SetGoalView>()).Select(View));
            Assert.Empty(Errors);
        }

        [Fact]
        public void AGoalGraphCountsTheRunsStatsThroughEntriesAndFilterNodes()
        {
            // The graph counts crafting entries filtered to upgrades and compares the count
            // against 2; a false If leaves by output 1 to an end node.
            var entries = Make<CraftingEntriesNode>();
            var upgrades = Make<FilterCraftingOperationNode>("_operation", EPlannedCraftingAction.UPGRADE);
            var count = Make<CountNode>();
            var atLeastTwo = Make<GreaterOrEqualNode>("_secondValueInt", 2);
            var check = Make<IfNode>();
            var finish = Make<FinishGoalNode>();
            entries.Outputs[0].ApplyConnection(upgrades.Inputs[0]);
            upgrades.Outputs[0].ApplyConnection(count.Inputs[0]);
            count.Outputs[0].ApplyConnection(atLeastTwo.Inputs[0]);
            atLeastTwo.Outputs[0].ApplyConnection(check.Inputs[1]);
            check.Outputs[1].ApplyConnection(Make<EndFlowNode>().Inputs[0]);
            Goal goal = MakeGoal("goal_upgrades", 0, check, finish);
            // The finish node gets its goal only after the goal has been built from it.
            SetField(finish, "_goal", goal);
            Missions(new List<MedalRequirement>(), goal);
            Scene(MakeGoal("goal_personal"));
            // Day one has one upgrade and one craft: the filter keeps 1, below 2, so the goal
            // stays active; a second upgrade brings the count to 2 and the goal is achieved.
            Stats.CraftingStatsEntries.Add(new CraftingStatsEntry { Action = EPlannedCraftingAction.UPGRADE });
            Stats.CraftingStatsEntries.Add(new CraftingStatsEntry { Action = EPlannedCraftingAction.CRAFT });

            EndTheDay();
            Assert.Contains(goal, Goals.ActiveGoals);
            Stats.CraftingStatsEntries.Add(new CraftingStatsEntry { Action = EPlannedCraftingAction.UPGRADE });
            EndTheDay();

            Assert.Equal(new[] { goal }, Goals.AchievedGoals);
            Assert.Empty(Errors);
        }

        [Fact]
        public void OtherGraphsAddAndRemoveActiveGoalsAndReadWhetherOneIsAchievedOrFailed()
        {
            Goal personal = MakeGoal("goal_personal"), later = MakeGoal("goal_later"), won = Finishing("goal_won", true);
            Missions(new List<MedalRequirement>(), won);
            Scene(personal);
            // A survival event serves both as the canvas and as the context the nodes run in.
            var survivalEvent = ScriptableObject.CreateInstance<SurvivalEvent>();
            var add = Set(Node.Create<AddGoalNode>(Vector2.zero, survivalEvent), "_goal", later);
            var remove = Set(Node.Create<RemoveActiveGoalNode>(Vector2.zero, survivalEvent), "_goal", personal);
            add.Outputs[0].ApplyConnection(remove.Inputs[0]);
            remove.Outputs[0].ApplyConnection(Node.Create<EndFlowNode>(Vector2.zero, survivalEvent).Inputs[0]);
            var achieved = Set(Node.Create<IsGoalAchievedNode>(Vector2.zero, survivalEvent), "_goal", won);
            var failed = Set(Node.Create<IsGoalFailedNode>(Vector2.zero, survivalEvent), "_goal", won);
            Assert.False(achieved.GetValueWithErrorHandling<bool>(0, survivalEvent));

            // Running the add node runs the whole chain: later is appended and personal removed,
            // leaving won and later.
            add.ExecuteWithErrorHandling(survivalEvent);
            Assert.Equal(new[] { won, later }, Goals.ActiveGoals);
            EndTheDay();

            Assert.Equal(new[] { later }, Goals.ActiveGoals);
            // Ending the day moves won out of the active list; the goal nodes then read it as
            // achieved and not failed.
            Assert.True(achieved.GetValueWithErrorHandling<bool>(0, survivalEvent));
            Assert.False(failed.GetValueWithErrorHandling<bool>(0, survivalEvent));
            Assert.Empty(Errors);
        }

        [Fact]
        public void GoalGraphsUnlockAndProgressAchievementsAndTheManagerPromotesThoseOfAchievedGoals()
        {
            // A fresh suffix per run keeps these ids apart from any unlocked in another test.
            string run = Guid.NewGuid().ToString("N");
            Achievement unlocked = Achievement("unlock" + run), progressed = Achievement("progress" + run), promoted = Achievement("promote" + run);
            // Progress 3 against a maximum of 3 completes the achievement.
            var progress = Make<ProgressAchievementNode>("_achievement", progressed, "_maxValue", 3);
            Make<IntNode>("_value", 3).Outputs[0].ApplyConnection(progress.Inputs[1]);
            Goal won = Finishing("goal_won", true, 0, Make<UnlockAchievementNode>("_achievement", unlocked), progress);
            Missions(new List<MedalRequirement>(), won);
            Scene(MakeGoal("goal_personal"));

            EndTheDay();
            // The connection type is a private nested class, so it and a list of it are built
            // through reflection to fill the manager's field.
            Type link = typeof(AchievementManager).GetNestedType("GoalAchievementConnection", BindingFlags.NonPublic);
            object connection = Activator.CreateInstance(link);
            link.GetField("Goal").SetValue(connection, won);
            link.GetField("Achievement").SetValue(connection, promoted);
            var links = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(link));
            links.Add(connection);
            var go = new GameObject("Achievements");
            go.SetActive(false);
            Set(go.AddComponent<AchievementManager>(), "_achievementsList", new List<Achievement> { promoted }, "_goalAchievementConnections", links);
            go.SetActive(true);
            // After a step the manager has promoted the achievement linked to the achieved goal.
            EngineLoop.Step();

            Assert.All(new[] { unlocked, progressed, promoted }, a => Assert.True(a.IsAchieved && AchievementsSystem.IsAchievementUnlocked(a)));
            Assert.Empty(Errors);
        }

        [Fact]
        public void UnlockMedalGivesTheMissionTheMedalOfItsGoalAndTheMedalViewsShowIt()
        {
            var medalNode = Make<UnlockMedalNode>();
            Goal won = Finishing("goal_won", true, 0, medalNode);
            SetField(medalNode, "_goal", won);
            // Gold's sprites are set so the views' sprites can be compared by reference.
            Set(Gold, "_endingIconAchievedNow", new Sprite(), "_menuIconNormal", new Sprite());
            Missions(new List<MedalRequirement>(), won, MakeGoal("goal_other"));
            // The next mission needs one gold medal, which nothing has earned yet.
            Mission next = Set(ScriptableObject.CreateInstance<Mission>(), "_goals", new List<MedalReward>(), "_runtimeData", new MissionRuntimeData { Medals = new List<GoalMedal>() },
                "_requirements", new List<MedalRequirement> { new MedalRequirement { Medal = Gold, Number = 1 } });
            Scene(MakeGoal("goal_personal"));
            Assert.False(next.IsUnlocked(MissionData.GetMedalsStats()));

            EndTheDay();

            // Only the won goal's medal, the first, is achieved.
            Assert.Equal(new[] { true, false }, Mission.RuntimeData.Medals.Select(m => m.IsAchieved));
            Assert.True(next.IsUnlocked(MissionData.GetMedalsStats()));
            var views = new GameObject("Ending");
            views.SetActive(false);
            Image plain = Image("Medal"), now = Image("Medal now");
            TextMeshProUGUI name = Text("Goal"), got = Text("Got"), of = Text("Of");
            Set(views.AddComponent<MedalIconController>(), "_medalIndex", 0, "_medalImage", plain, "_medalAchievedNow", now, "_medalName", name);
            Set(views.AddComponent<MedalCounterController>(), "_medal", Gold, "_currentAmount", got, "_maxAmount", of, "_medalImage", Image("Counter"));
            views.SetActive(true);
            EngineLoop.Step();

            Assert.True(now.enabled && !plain.enabled);
            Assert.Same(Gold.EndingIconAchievedNow, now.sprite);
            // The counter shows one medal got against a maximum of 2.
            Assert.Equal(new[] { "goal_won", "1", "/2" }, new[] { name.text, got.text, of.text });
            Image main = Image("Main"), small = Image("Small");
            var row = Set(new GameObject("Row").AddComponent<MissionGoalController>(), "_medalImageMain", main, "_medalImageSecondary", small,
                "_medalImageMainGameObject", main.gameObject, "_medalImageSecondaryGameObject", small.gameObject, "_goalName", Text("Row"));
            // Goal 1's medal is not achieved, so the row shows the main image dimmed and hides the
            // small one.
            row.SetGoal(Mission.Goals[1], Mission.RuntimeData.Medals[1].IsAchieved, default, default);
            Assert.True(main.gameObject.activeSelf && !small.gameObject.activeSelf && main.color.a < 0.5f);
            Assert.Same(Gold.MenuIconNormal, main.sprite);
            Assert.Empty(Errors);
        }

        [Fact]
        public void GoalListsAndMedalsAreSavedAndReadBackIntoTheNextScene()
        {
            var medalNode = Make<UnlockMedalNode>();
            Goal personal = MakeGoal("goal_personal"), won = Finishing("goal_won", true, 0, medalNode), lost = Finishing("goal_lost", false);
            SetField(medalNode, "_goal", won);
            Missions(new List<MedalRequirement>(), won, lost);
            Scene(personal);
            EndTheDay();
            // The data is collected after the day so it holds the moved goals and the earned
            // medal.
            string saved = Save.CollectData();
            // Destroy takes effect at the end of the frame, so a step is needed before the next
            // scene is built.
            UnityEngine.Object.Destroy(Goals.transform.root.gameObject);
            EngineLoop.Step();
            // ResetGame clears the medal, so the state checked later can only come from the loaded
            // text.
            Save.ResetGame();
            Assert.False(Mission.RuntimeData.Medals[0].IsAchieved);

            Save.SetLoadedData(saved);
            // The loaded data is sent before the new scene is built, and that scene comes back
            // with the saved lists.
            Save.SendData();
            Scene(personal);

            Assert.Contains("MB_GoalManager", saved);
            Assert.Equal(new[] { personal }, Goals.ActiveGoals);
            Assert.Equal(new[] { won }, Goals.AchievedGoals);
            Assert.Equal(new[] { lost }, Goals.FailedGoals);
            Assert.True(Mission.RuntimeData.Medals[0].IsAchieved && Glow.Visible);
            Assert.Same(Mission, MissionData.CurrentMission);
            Assert.Empty(Errors);
        }

        /// <summary>
        /// Gives a view's name with " done" or " fail" appended for whichever marker child is
        /// active.
        /// </summary>
        static string View(SetGoalView view) => view.GetComponentInChildren<TextMeshProUGUI>().text +
            (view.transform.Find("Done").gameObject.activeSelf ? " done" : "") + (view.transform.Find("Fail").gameObject.activeSelf ? " fail" : "");

        /// <summary>
        /// Makes a named child, inactive when asked.
        /// </summary>
        static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            child.SetActive(active);
            return child;
        }

        /// <summary>
        /// Sets the achievement's platform id through its serialized field.
        /// </summary>
        static Achievement Achievement(string steamId) => Set(ScriptableObject.CreateInstance<Achievement>(), "_steamID", steamId);
    }
}
