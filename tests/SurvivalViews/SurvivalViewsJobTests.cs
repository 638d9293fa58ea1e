/*
 * Tests each job of the survival-phase views through the scene-building world they inherit, which
 * supplies the event scene, the end-game scene and the ship along with handles such as the cards,
 * the report holder and the error log. Each test wires node graphs onto events, steps the engine
 * loop, presses view buttons the way the player would and advances days with EndOfDay. It then
 * asserts on the resulting UI objects. Every test ends by requiring that no errors were logged, so
 * a view that fails quietly still fails the test.
 */
using System.Linq;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Lanterix.Tests.SurvivalViews
{
    /// <summary>The jobs of the survival phase's views (the event and its cards, the starlog, the ending and the ship), one test each.</summary>
    public class SurvivalViewsJobTests : SurvivalViewsWorld
    {
        [Fact]
        public void ADrawnEventShowsItsTextPictureAndCardsAndItsReportBranchesOnTheAcceptedCard()
        {
            BuildEventScene();
            // The deck below expects an event carrying a tag held in Tags to be skipped and a
            // zero-weight entry never to be drawn. That leaves calm as the only candidate despite
            // its 0.1 weight, so twenty draws must all return it.
            var blocked = Data<EventTag>();
            Tags.AddTag(blocked);
            SurvivalEvent calm = Event("Calm"), storm = Event("Storm", blocked), never = Event("Never");
            Deck deck = Deck<Deck>(1f, Entry(storm, 0.9f), Entry(never, 0f), Entry(calm, 0.1f));
            deck.SetActive(true);
            Assert.Contains(deck, EventManager.ActiveDecks);
            for (int i = 0; i < 20; i++) Assert.Same(calm, deck.GetRandomEvent());

            var probe = new Sprite();
            Item wrench = NewItem();
            // Each of the four conditions gets its own sprite, so the day summary can later be
            // matched to the chosen option by sprite identity.
            BaseActionCondition[] options = Enumerable.Range(0, 4).Select(i => Set(Data<BaseActionCondition>(), "_sprite", new Sprite())).ToArray();
            var choice = N<SpriteChoiceNode>(calm, "_choice1", options[0], "_choice2", options[1], "_choice3", options[2], "_choice4", options[3]);
            var result = N<GetSpriteResultNode>(calm);
            // Connecting the choice to the result node lets the report read back which option was
            // picked and branch on it.
            choice.Outputs[1].ApplyConnection(result.Inputs[1]);
            Flow(N<OnPrepareNode>(calm));
            Flow(N<OnActionNode>(calm), Text(calm, "A probe drifts by."), N<DisplaySpriteNode>(calm, "_sprite", probe, "_spriteAlign", EventContentData.ESpriteAlign.RIGHT), choice);
            Flow(N<OnReportNode>(calm), N<DisplayTopTextNode>(calm, "_text", new I2.Loc.LocalizedString("Night watch")), N<DisplayTextIconNode>(calm, "_amount", 2f, "_item", wrench), result);
            // Outputs 1 to 4 of the result node each lead to their own text, so the report shows
            // exactly one branch line.
            for (int i = 1; i < 5; i++) result.Outputs[i].ApplyConnection(Flow(Text(calm, "Branch " + i)).Inputs[0]);

            EngineLoop.Step();
            Assert.Equal("A probe drifts by.", EventHolder.GetComponentInChildren<TextContent>().CurrentText);
            Assert.Same(probe, EventHolder.GetComponentInChildren<SpriteContent>().GetComponent<Image>().sprite);
            Assert.True(Card.All(card => card.Enabled));
            // Pressing accept before any card is chosen must leave the day's event unresolved.
            EventView.OnAcceptButtonPressed();
            Assert.False(Day.DailyEventResolved);
            // The assertions below expect the second card to resolve to options[2] and the report
            // to follow the "Branch 2" output.
            Cards.SetCurrentChoice(Card[1]);
            EventView.OnAcceptButtonPressed();
            Assert.True(Day.DailyEventResolved && GreenLight.activeSelf && EventPaper.activeSelf);

            // The report of day 1's event is expected on the "Day 2" page after the day ends, with
            // the top text first and then the branch text.
            EndOfDay();
            Assert.Same(options[2], EventManager.GetPlayerChoice().ActionCondition);
            Transform night = ReportHolder.Find("Day 2");
            Assert.Equal(new[] { "Night watch", "Branch 2" }, night.GetComponentsInChildren<TextContent>().Select(text => text.CurrentText));
            Assert.Equal((2f, (IItem)wrench), (night.GetComponentInChildren<TextIconContent>().Amount, night.GetComponentInChildren<TextIconContent>().Item));
            Assert.False(Day.DailyEventResolved || Card[1].Enabled || EventPaper.activeSelf);
            // Going back shows the day 1 page, where only the chosen option's image is fully
            // opaque.
            DayInfo.OnDayBackwardButtonPressed();
            Image[] summary = ReportHolder.Find("Day 1").GetComponentInChildren<ChoiceSummaryEventContent>().GetComponentsInChildren<Image>(true);
            Assert.Same(options[2].Sprite, summary.Single(image => image.color.a == 1f).sprite);
            Assert.Empty(Errors);
        }

        [Fact]
        public void StarlogKeepsADayPagePerDayPagesOverDaysWithAndWithoutAReportAndTheKnobSwitchesPanels()
        {
            BuildEventScene();
            SurvivalEvent breach = Event("Breach");
            Flow(N<OnPrepareNode>(breach));
            Flow(N<OnActionNode>(breach), N<YesNoChoiceNode>(breach));
            Flow(N<OnReportNode>(breach), Text(breach, "Hull breach sealed."));
            // The event is scheduled directly, so it runs on the first day without going through a
            // deck.
            Scheduler.ScheduleEvent(breach, 0, 0);
            EngineLoop.Step();
            Cards.SetCurrentChoice(Card[3]);
            EventView.OnAcceptButtonPressed();
            // Two day ends reach day 3; the current day has no page under the report holder.
            EndOfDay();
            EndOfDay();
            EngineLoop.Step();
            Assert.Equal(0, ReportHolder.childCount);

            // Stepping back twice creates the day 1 and day 2 pages, and only the page being
            // viewed is active.
            DayInfo.OnDayBackwardButtonPressed();
            DayInfo.OnDayBackwardButtonPressed();
            Transform day1 = ReportHolder.Find("Day 1"), day2 = ReportHolder.Find("Day 2");
            Assert.True(day1.gameObject.activeSelf && !day2.gameObject.activeSelf);
            // Inactive children are included because day 2's page is hidden while day 1 is shown.
            Assert.Equal("Hull breach sealed.", day2.GetComponentsInChildren<TextContent>(true).Last().CurrentText);
            Image[] summary = day1.GetComponentInChildren<ChoiceSummaryEventContent>().GetComponentsInChildren<Image>(true);
            // A yes/no choice uses only the last two of the four summary images, and the chosen
            // fourth card must be drawn more opaque than the other.
            Assert.Equal(new[] { false, false, true, true }, summary.Select(image => image.gameObject.activeSelf));
            Assert.True(summary[3].color.a > summary[2].color.a);
            Assert.Equal("Day 1", DayInfo.transform.Find("DayText").GetComponent<TMPro.TextMeshProUGUI>().text);
            // Moving forward to the current day hides both pages and restores the "Day 3" title.
            DayInfo.OnDayForwardButtonPressed();
            DayInfo.OnDayForwardButtonPressed();
            Assert.False(day1.gameObject.activeSelf || day2.gameObject.activeSelf);
            Assert.Equal("Day 3", DayInfo.transform.Find("DayText").GetComponent<TMPro.TextMeshProUGUI>().text);

            // The knob swaps the two starlog panels, and on the second panel the back button is
            // expected not to be interactable.
            Knob.OnStarlogKnobPressed();
            Assert.True(Panels[1].gameObject.activeSelf && !Panels[0].gameObject.activeSelf);
            DayInfo.RefreshInteractable();
            Assert.False(Starlog.transform.Find("DayInfo/Back").GetComponent<Button>().interactable);
            // Ending the day switches the starlog back to the first panel.
            EndOfDay();
            Assert.True(Panels[0].gameObject.activeSelf && !Panels[1].gameObject.activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AnEndNodeInTheCustomCheckWinsTheGameAndTheEndingRunsItsSlidesThenReturnsToTheMenu()
        {
            // Captain status is turned off as an end condition and a custom function is used
            // instead. Its graph runs start, then an end node with a won result, then the end of
            // the flow.
            BuildEndGame(manager =>
            {
                var check = Data<NodeFunction>();
                var start = Node.Create<StartNode>(Vector2.zero, check);
                var end = Set(Node.Create<EndGameNode>(Vector2.zero, check), "_result", true);
                start.Outputs[0].ApplyConnection(end.Inputs[0]);
                end.Outputs[0].ApplyConnection(Node.Create<EndFlowNode>(Vector2.zero, check).Inputs[0]);
                Set(Set(Set(manager, "_checkCaptainStatusForEndgameCondition", false), "_checkCustomFunctionForEndgameCondition", true), "_functionCheckingEndgameCondition", check);
            });
            // Three slides are set up in display order: quest summary, captain epilogue, session
            // summary.
            EndData.RuntimeData.MainQuestSummary = NewSlide("Quest");
            Set(Captain.StaticData, "_captainEpilogue", NewSlide("Captain"));
            EndData.RuntimeData.SessionSummary = NewSlide("Session");
            EndOfDay();
            // Ending the day runs the custom check, which must both end and win the game and set
            // the day title to "The end".
            Assert.True(EndData.RuntimeData.ShouldEndGame && EndData.RuntimeData.IsGameWon);
            Assert.Equal("The end", EndOfDayManager.Instance.DayTitle.mTerm);

            // Both instances are started so the test can check that loading the ending stops the
            // music but keeps the ambience playing.
            FMOD.Studio.EventInstance theme = FMODUnity.RuntimeManager.CreateInstance("event:/Music/Theme"), hum = FMODUnity.RuntimeManager.CreateInstance("event:/Ambience/Hum");
            theme.start(); hum.start();
            EndGame.LoadEndGameScene();
            EngineLoop.Run(5);
            Assert.True(SceneManager.GetSceneByName("EndOfGame").isLoaded);
            theme.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE music);
            hum.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE ambience);
            Assert.Equal((FMOD.Studio.PLAYBACK_STATE.STOPPED, FMOD.Studio.PLAYBACK_STATE.PLAYING), (music, ambience));
            var view = EndOfGameViewManager.Instance;
            string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
            // The first slide is shown together with the day count and a statistic name and value.
            Assert.Equal(new[] { "Quest", "8", "Rats caught", "3" }, new[] { Text("SlideText"), Text("Days"), Text("StatName"), Text("StatValue") });
            // Two next clicks, each followed by a few frames for the transition, reach the third
            // and last slide, after which the next button is hidden.
            view.OnNextButtonClick();
            EngineLoop.Run(3);
            view.OnNextButtonClick();
            EngineLoop.Run(3);
            Assert.Equal("Session", Text("SlideText"));
            Assert.False(NextButton.activeSelf);
            // Hiding the ending reveals the win panel, since the game was won, together with the
            // exit button.
            view.OnHideEndingButtonClick();
            EngineLoop.Run(3);
            Assert.True(WinPanel.activeSelf && !LostPanel.activeSelf && ExitButton.activeSelf);

            view.OnReturnToMenuButtonClick();
            Assert.Equal("Menu", GameManager.Instance.LoadingManager.SceneBeingLoaded);
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheCraftingStationItsLampsTheFoodShelfAndTheItemsFollowTheShipAtTheEndOfTheDay()
        {
            BuildShip();
            bool[] Active(GameObject[] all) => all.Select(go => go.activeSelf).ToArray();
            // Initially the third lamp is lit, only the first station level shows, four rations
            // are visible and the wrench shows its undamaged model.
            Assert.Equal(new[] { false, false, true }, Active(StationLamps));
            Assert.Equal(new[] { true, false, false }, Active(StationLevels));
            Assert.Equal(4, Active(Rations).Count(on => on));
            Assert.True(OpenRation.activeSelf);
            Assert.Equal(new[] { false, true, false }, Active(WrenchNormal));

            ShipSystem station = Station;
            station.IsAvailable = true;
            // The upgrade, empty food and damaged wrench are checked after the day ends, when the
            // ship's visuals are expected to reflect them.
            station.Upgrade();
            Food.RuntimeData.Amount = 0;
            Wrench.RuntimeData.IsDamaged = true;
            EndOfDay();
            // After one upgrade the lit lamp moves to the second position and a second level
            // appears.
            Assert.Equal(new[] { false, true, false }, Active(StationLamps));
            Assert.Equal(new[] { true, true, false }, Active(StationLevels));
            // With no food left no ration shows, and the first three shelf doors are active.
            Assert.DoesNotContain(true, Active(Rations));
            Assert.Equal(new[] { true, true, true }, Active(ShelfDoors).Take(3));
            // A damaged wrench hides every normal model and shows the damaged model in the same
            // slot.
            Assert.Equal(new[] { false, true, false }, Active(WrenchDamaged));
            Assert.DoesNotContain(true, Active(WrenchNormal));
            Assert.Empty(Errors);
        }
    }
}
