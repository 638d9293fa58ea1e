/*
 * Each test builds part of the survival phase through SurvivalViewsWorld's helpers, either an
 * event scene or a loaded Survival scene with a setup callback, fills private serialized fields
 * with Set and creates ScriptableObjects with Data. The pieces are then driven by direct calls,
 * end-of-day runs or EngineLoop frames, and the test asserts what becomes visible or recorded. Set
 * returns its target, so nested calls set several fields on one object in order. The areas covered
 * are character and planet decks, choice cards and reservations, save round trips, the end of the
 * game, character bodies, the hand cursor, localization variables, the starlog panels and a slider
 * linked to a scroll view.
 */
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using Rewired;
using Rewired.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.SurvivalViews
{
    /// <summary>The rules and branches the survival phase's views rest on.</summary>
    public class SurvivalViewsRuleTests : SurvivalViewsWorld
    {
        [Fact]
        public void CharacterDecksFollowTheirCharactersStatusesAndOnlyOnePlanetIsCurrent()
        {
            BuildEventScene();
            CharacterStatus sick = Data<CharacterStatus>(), cured = Data<CharacterStatus>();
            Character mate = Set(Data<Character>(), "_runtimeData", new RuntimeCharacterData());
            CharacterDeck deck = Deck<CharacterDeck>(1f, Entry(Event("Cough"), 1f));
            // The deck is tied to mate, turned on by sick and turned off by cured.
            Set(Set(Set(deck, "_character", mate), "_activateStatuses", new[] { sick }), "_deactivateStatuses", new[] { cured });
            deck.RefreshDeckState();
            // With no status present the deck stays inactive; adding sick activates it and puts it
            // in EventManager.ActiveDecks.
            Assert.False(deck.IsActive);
            mate.RuntimeData.CurrentStatuses.Add(sick);
            deck.RefreshDeckState();
            Assert.True(deck.IsActive);
            Assert.Contains(deck, EventManager.ActiveDecks);
            // With both sick and cured present, the deactivating status wins and the deck leaves
            // the active list.
            mate.RuntimeData.CurrentStatuses.Add(cured);
            deck.RefreshDeckState();
            Assert.DoesNotContain(deck, EventManager.ActiveDecks);
            mate.RuntimeData.CurrentStatuses.Remove(cured);
            // cured is removed again, so only the hold keeps the deck inactive on this refresh.
            deck.SetDeckOnHold(true);
            deck.RefreshDeckState();
            Assert.False(deck.IsActive);

            // The first planet deck to activate becomes current, and activating a second deck does
            // not replace it. Turning off the deck that is not current leaves the current one in
            // place; turning off the current deck clears it to null and takes it out of the active
            // decks.
            PlanetDeck first = Deck<PlanetDeck>(1f), second = Deck<PlanetDeck>(1f);
            first.SetActive(true);
            second.SetActive(true);
            Assert.Same(first, Expedition.RuntimeData.CurrentPlanetDeck);
            second.SetActive(false);
            Assert.Same(first, Expedition.RuntimeData.CurrentPlanetDeck);
            first.SetActive(false);
            Assert.Null(Expedition.RuntimeData.CurrentPlanetDeck);
            Assert.DoesNotContain(first, EventManager.ActiveDecks);
        }

        [Fact]
        public void ChoiceCardsReserveOnlyThePickedItemAndANoChoiceEventIsAcceptedAtOnce()
        {
            BuildEventScene();
            Item a = NewItem(), b = NewItem();
            // With two items, the fourth card is the no-choice card and the first card is
            // disabled.
            LanterixEventManager.DisplayChoiceContent(a, b);
            Assert.Equal(EPlayerChoice.NO_CHOICE, Card[3].GetChoiceType());
            Assert.False(Card[0].Enabled);
            // Picking card 1 locks a; switching to card 2 releases a and locks b, so only the
            // picked item stays reserved.
            Cards.SetCurrentChoice(Card[1]);
            Assert.True(a.RuntimeData.Lock);
            Cards.SetCurrentChoice(Card[2]);
            Assert.True(!a.RuntimeData.Lock && b.RuntimeData.Lock);

            // The end of day turns the pick into the player's choice, b, and releases its lock.
            EndOfDay();
            Assert.Same(b, EventManager.GetPlayerChoice().GetItemValue());
            Assert.False(b.RuntimeData.Lock);
            // Accepting resolves the daily event at once: the green light comes on and the event
            // paper is hidden.
            EventView.OnAcceptButtonPressed();
            Assert.True(Day.DailyEventResolved && GreenLight.activeSelf);
            Assert.False(EventPaper.activeSelf);
        }

        [Fact]
        public void ASaveRoundTripReplaysTodaysReportOnceAndKeepsItsCounter()
        {
            BuildEventScene();
            LanterixEventManager.DisplayTextContent(ELanterixEventPhase.REPORT, new EventContentData(EventContentData.EEventContentType.TEXT, "Fuel low."));
            // The report is saved and loaded back into the same manager, then a frame rebuilds the
            // views.
            string saved = Events.Serialize();
            Events.Deserialize(saved);
            EngineLoop.Step();
            // The report text appears exactly once, not once per load, and serializing again gives
            // the same string, so its counter is unchanged; no error is logged.
            Assert.Single(ReportHolder.GetComponentsInChildren<TextContent>(), text => text.CurrentText == "Fuel low.");
            Assert.Equal(saved, Events.Serialize());
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheCaptainsEndGameStatusLosesTheGameOnceAndOnlyAWonChallengeLoadsItsConclusion()
        {
            var challenge = Data<GlobalBoolVariable>("{\"Value\":true}");
            // The challenge check is on and its flag is true, so a won game would load the
            // challenge conclusion.
            BuildEndGame(manager => Set(Set(manager, "_checkIfChallenge", true), "_isSurvivalChallenge", challenge));
            // This status ends the game when the captain has it.
            Captain.RuntimeData.CurrentStatuses.Add(Set(Data<CharacterStatus>(), "_endsGameIfCaptainHasIt", true));
            EndOfDay();
            // After one end of day the game is flagged to end, as lost, and the day title becomes
            // the term "The end".
            Assert.True(EndData.RuntimeData.ShouldEndGame);
            Assert.False(EndData.RuntimeData.IsGameWon);
            Assert.Equal("The end", EndOfDayManager.Instance.DayTitle.mTerm);
            // The title is reset and a second day is ended; it stays "Day 9", so the loss is
            // applied once.
            EndOfDayManager.Instance.DayTitle = new I2.Loc.LocalizedString("Day 9");
            EndOfDay();
            Assert.Equal("Day 9", EndOfDayManager.Instance.DayTitle.mTerm);

            EndGame.LoadEndGameScene();
            EngineLoop.Run(5);
            // A lost game shows the lost panel and exit button and does not load
            // ChallengeConclusion; once IsGameWon is set, the same call loads it.
            Assert.True(LostPanel.activeSelf && !WinPanel.activeSelf && ExitButton.activeSelf);
            Assert.False(SceneManager.GetSceneByName("ChallengeConclusion").isLoaded);
            EndData.RuntimeData.IsGameWon = true;
            EndGame.LoadEndGameScene();
            EngineLoop.Run(5);
            Assert.True(SceneManager.GetSceneByName("ChallengeConclusion").isLoaded);
        }

        [Fact]
        public void TheCharacterBodyShowsTheBaseAndPartsThatBestMatchTheStatuses()
        {
            CharacterStatus injured = Data<CharacterStatus>(), dead = Set(Data<CharacterStatus>(), "_isDead", true), away = Set(Data<CharacterStatus>(), "_allowsDrawingInShip", false);
            BodyPartType baseType = Data<BodyPartType>("{\"_id\":\"base\"}"), head = Data<BodyPartType>("{\"_id\":\"head\"}");
            Character mate = Set(Data<Character>(), "_runtimeData", new RuntimeCharacterData());
            CharacterBody body = null;
            GameObject plain = null, hurt = null, corpse = null, face = null, bandage = null, leftLid = null, rightLid = null;
            LoadScene("Survival", () =>
            {
                body = Add<CharacterBody>("Body");
                BodyPartType lids = Data<BodyPartType>("{\"_id\":\"eyes\",\"_multipleActiveAllowed\":true}");
                Set(Set(Set(Set(body, "_character", mate), "_baseBodyPartType", baseType), "_blinkingBodyPartType", lids), "_supportedBodyPartTypes", new[] { head });
                // All four blink timings are 1 s, so the blink interval and duration are both
                // fixed at one second.
                foreach (string timing in new[] { "_minBlinkDuration", "_maxBlinkDuration", "_minBlinkingInterval", "_maxBlinkingInterval" }) Set(body, timing, 1f);
                plain = BodyPart("Plain", body.transform, baseType, 0);
                leftLid = BodyPart("LeftLid", plain.transform, lids, 0);
                rightLid = BodyPart("RightLid", plain.transform, lids, 0);
                hurt = BodyPart("Hurt", body.transform, baseType, 0, injured);
                corpse = BodyPart("Corpse", body.transform, baseType, 0, dead);
                face = BodyPart("Face", hurt.transform, head, 0);
                bandage = BodyPart("Bandage", hurt.transform, head, 0, injured);
            });
            // With no status, the only base that needs none, Plain, is shown.
            Assert.True(plain.activeSelf && !hurt.activeSelf && !corpse.activeSelf);
            // A blink shows every eyelid of a type that allows several, and the next hides them all.
            for (int i = 0; i < 150; i++) EngineLoop.Step(1f / 60f);
            Assert.True(leftLid.activeSelf && rightLid.activeSelf);
            // 60 more steps are 1 s, the blink duration.
            for (int i = 0; i < 60; i++) EngineLoop.Step(1f / 60f);
            Assert.False(leftLid.activeSelf || rightLid.activeSelf);

            // With injured present, Hurt replaces Plain, and among its head parts Bandage, which
            // needs injured, is shown instead of Face.
            mate.RuntimeData.CurrentStatuses.Add(injured);
            body.UpdateDisplayedCharacter();
            Assert.True(hurt.activeSelf && bandage.activeSelf && !face.activeSelf && !plain.activeSelf);
            // With both injured and dead present, Corpse is shown and Hurt is hidden.
            mate.RuntimeData.CurrentStatuses.Add(dead);
            body.UpdateDisplayedCharacter();
            Assert.True(corpse.activeSelf && !hurt.activeSelf);
            // A status that disallows drawing in the ship hides every base, whatever else the
            // character has.
            mate.RuntimeData.CurrentStatuses.Add(away);
            body.UpdateDisplayedCharacter();
            Assert.False(corpse.activeSelf || hurt.activeSelf || plain.activeSelf);
        }

        [Fact]
        public void TheHandCursorGoesFromMouseToGamepadToItsPointerAndBackToTheMouse()
        {
            HandCursor cursor = null;
            LoadScene("Survival", () =>
            {
                cursor = Add<HandCursor>("HandCursor");
                Set(Set(Set(cursor, "_image", cursor.gameObject.AddComponent<Image>()), "_rectTransform", cursor.gameObject.AddComponent<RectTransform>()), "_playerMouse", cursor.gameObject.AddComponent<PlayerMouse>());
                Add<EventSystem>("EventSystem");
            });
            // Player 0 plus a joystick added for the test; the finally block clears the button,
            // axis and mouse position and removes the joystick, so later tests see no leftover
            // input.
            Player player = ReInput.players.GetPlayer(0);
            Joystick pad = ReInput.controllers.AddJoystick("Pad");
            try
            {
                Input.mousePosition = new Vector3(10, 10);
                // The button pressed without a controller, with the mouse moved, leaves the cursor
                // in mouse mode.
                player.SetButton(RewiredConsts.Action.UIHorizontal, true);
                EngineLoop.Step();
                Assert.False(cursor.isGamepadMode);
                // The same button from the pad switches to gamepad mode, not pointer mode.
                player.SetButton(RewiredConsts.Action.UIHorizontal, true, pad);
                EngineLoop.Step();
                Assert.True(cursor.isGamepadMode && !cursor.isPointerMode);
                player.SetButton(RewiredConsts.Action.UIHorizontal, false, pad);
                // A MouseX axis from the pad switches to gamepad pointer mode with the hand sprite
                // shown.
                player.SetAxis(RewiredConsts.Action.MouseX, 1f, pad);
                EngineLoop.Step();
                Assert.True(cursor.isGamepadPointerMode && cursor.HandSpriteVisible);
                player.SetAxis(RewiredConsts.Action.MouseX, 0f, pad);
                // While gamepad input is blocked, moving the mouse to 50,50 keeps gamepad mode;
                // once unblocked, a move to 90,90 returns to the mouse and clears both gamepad
                // modes.
                cursor.IsGamepadInputBlocked = true;
                Input.mousePosition = new Vector3(50, 50);
                EngineLoop.Step();
                Assert.True(cursor.isGamepadMode);
                cursor.IsGamepadInputBlocked = false;
                Input.mousePosition = new Vector3(90, 90);
                EngineLoop.Step();
                Assert.False(cursor.isGamepadMode || cursor.isGamepadPointerMode);
            }
            finally
            {
                player.SetButton(RewiredConsts.Action.UIHorizontal, false);
                player.SetAxis(RewiredConsts.Action.MouseX, 0f);
                Input.mousePosition = Vector3.zero;
                ReInput.controllers.RemoveJoystick(pad);
            }
        }

        [Fact]
        public void I2LocGlobalVariablesPickOneOfTheRandomisedWordsWhileTheyLive()
        {
            I2LocGlobalVariables variables = null;
            LoadScene("Survival", () => variables = Add<I2LocGlobalVariables>("I2Loc"));
            // The RANDOMIZE parameter lists two words split by a slash; the result must be one of
            // them.
            string text = "Good {[RANDOMIZE|morning/evening]}";
            I2.Loc.LocalizationManager.ApplyLocalizationParams(ref text);
            Assert.Contains(text, new[] { "Good morning", "Good evening" });
            // After the component is destroyed and a frame runs, it is no longer among
            // LocalizationManager.ParamManagers.
            Object.Destroy(variables);
            EngineLoop.Step();
            Assert.DoesNotContain(I2.Loc.LocalizationManager.ParamManagers, manager => ReferenceEquals(manager, variables));
        }

        [Fact]
        public void TheStarlogStatsShowTheMissionsStatsAndTheCrewPanelListsTheLivingFirst()
        {
            var rats = Data<GlobalIntVariable>("{\"Value\":2}");
            // Crew indexes are Ann 0, Bob 1, who is dead, and Cid 2; the fourth panel member has
            // no crewmate.
            CharacterList crew = Set(Data<CharacterList>(), "_characters", new List<Character> { Crewmate("Ann"), Crewmate("Bob", Set(Data<CharacterStatus>(), "_isDead", true)), Crewmate("Cid") });
            StatsPanelController stats = null;
            Transform panel = null;
            LoadScene("Survival", () =>
            {
                Set(Add<MissionManager>("Missions"), "_missionManagerData", Missions(rats));
                stats = Add<StatsPanelController>("Stats");
                // Only the first name and value slots get text objects, and the test reads only
                // that stat.
                var names = new TMPro.TextMeshProUGUI[9]; var values = new TMPro.TextMeshProUGUI[9];
                names[0] = Add<TMPro.TextMeshProUGUI>("StatName", stats.transform); values[0] = Add<TMPro.TextMeshProUGUI>("StatValue", stats.transform);
                Set(Set(Set(stats, "_statNames", names), "_statValues", values), "_statSections", new TMPro.TextMeshProUGUI[3]);
                CrewPanelController crewPanel = Add<CrewPanelController>("Crew");
                panel = crewPanel.transform;
                var members = new StarlogCrewMemberController[4];
                for (int i = 0; i < 4; i++)
                {
                    members[i] = Add<StarlogCrewMemberController>("Member" + i, panel);
                    Set(Set(Set(Set(members[i], "_characterList", crew), "_characterIndex", i), "_portraitImage", Add<Image>("Portrait", members[i].transform)), "_attributesField", new TMPro.TextMeshProUGUI[0]);
                    foreach (string field in new[] { "_nameField", "_topDescriptionField", "_personalGoalField", "_updateField" })
                        Set(members[i], field, Add<TMPro.TextMeshProUGUI>(field, members[i].transform));
                    Set(members[i], "_deceasedObject", Child("Deceased", members[i].transform));
                }
                var separators = new Transform[3];
                for (int i = 0; i < 3; i++) separators[i] = Child("Separator" + i, panel).transform;
                Set(Set(Set(crewPanel, "_crewMemberControllers", members), "_separators", separators), "_characterList", crew);
            });
            // The first stat reads "Rats caught"; UpdateStatsDisplay rereads the variable, so 2
            // becomes 5.
            Assert.Equal("Rats caught", stats.transform.Find("StatName").GetComponent<TMPro.TextMeshProUGUI>().text);
            rats.Value = 5;
            stats.UpdateStatsDisplay();
            Assert.Equal("5", stats.transform.Find("StatValue").GetComponent<TMPro.TextMeshProUGUI>().text);

            // The living come first, Ann then Cid, then Bob, who is dead, then Member3 with no
            // character, with separators placed between them.
            string[] order = new string[7];
            for (int i = 0; i < 7; i++) order[i] = panel.GetChild(i).name;
            Assert.Equal(new[] { "Member0", "Separator0", "Member2", "Separator1", "Member1", "Separator2", "Member3" }, order);
            // Only the dead member's deceased marker is shown, and the separator and member past
            // the end of the crew are hidden.
            Assert.True(panel.Find("Member1/Deceased").gameObject.activeSelf && !panel.Find("Member0/Deceased").gameObject.activeSelf);
            Assert.False(panel.Find("Separator2").gameObject.activeSelf || panel.Find("Member3").gameObject.activeSelf);
            // The expected name text ends with a space.
            Assert.Equal("Cid ", panel.Find("Member2/_nameField").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void AResourceChoiceOfOneResourceIsShownAndRecordedWithTheOtherSlotsEmpty()
        {
            BuildEventScene();
            var food = Set(Data<Resource>(), "_icon", new Sprite());

            // A choice offering a single resource, food times 2.
            LanterixEventManager.DisplayChoiceContent(true, new GameResource(food, 2));

            // Only the first card is enabled; the other two slots stay empty.
            Assert.True(Card[0].Enabled && !Card[1].Enabled && !Card[2].Enabled);
            // The private day content list is read back: today's list holds exactly one entry, of
            // type CHOICE.
            var recorded = LanterixPlayer.Serialized.Get<List<DayEventContentList>>(Events, "_dayEventContentLists")[0].EventContentList;
            Assert.Equal(EventContentData.EEventContentType.CHOICE, LanterixPlayer.Serialized.Get<EventContentData.EEventContentType>(Assert.Single(recorded), "_contentType"));
        }

        [Fact]
        public void ABodyMatchingNoBaseShowsNoPartAndAPriorityStatusAdmitsOnlyTheBasesThatRequireIt()
        {
            CharacterStatus injured = Data<CharacterStatus>("{\"_guid\":\"injured\"}"), tired = Data<CharacterStatus>("{\"_guid\":\"tired\"}");
            BodyPartType baseType = Data<BodyPartType>("{\"_id\":\"base\"}"), head = Data<BodyPartType>("{\"_id\":\"head\"}");
            Character mate = Set(Data<Character>(), "_runtimeData", new RuntimeCharacterData());
            CharacterBody body = null;
            GameObject hurt = null, weary = null, face = null;
            LoadScene("Survival", () =>
            {
                body = Add<CharacterBody>("Body");
                Set(Set(Set(body, "_character", mate), "_baseBodyPartType", baseType), "_blinkingBodyPartType", Data<BodyPartType>("{\"_id\":\"eyes\"}"));
                Set(Set(body, "_supportedBodyPartTypes", new[] { head }), "_priorityCharacterStatuses", new List<CharacterStatus> { injured });
                hurt = BodyPart("Hurt", body.transform, baseType, 0, injured);
                // Weary is given 5 where Hurt has 0, yet injured is a priority status and is
                // present, so only the bases that require it may be shown.
                weary = BodyPart("Weary", body.transform, baseType, 5, tired);
                face = BodyPart("Face", hurt.transform, head, 0);
            });

            mate.RuntimeData.CurrentStatuses.AddRange(new[] { tired, injured });
            body.UpdateDisplayedCharacter();
            // Hurt and its Face are shown and Weary is hidden, even though tired is present too.
            Assert.True(hurt.activeSelf && face.activeSelf && !weary.activeSelf);
            // Both bases require a status, so with none present no base matches and every part,
            // Face included, is hidden.
            mate.RuntimeData.CurrentStatuses.Clear();
            body.UpdateDisplayedCharacter();
            Assert.False(hurt.activeSelf || weary.activeSelf || face.activeSelf);
        }

        [Fact]
        public void AScrollSliderAndItsScrollRectFollowEachOther()
        {
            ScrollRect scroll = null;
            Slider slider = null;
            SetScrollRectPosition link = null;
            LoadScene("Survival", () =>
            {
                scroll = Add<ScrollRect>("Scroll");
                scroll.viewport = Add<RectTransform>("Viewport", scroll.transform);
                slider = Add<Slider>("Slider");
                slider.direction = Slider.Direction.BottomToTop;
                link = Set(Set(Add<SetScrollRectPosition>("Link"), "_scrollRect", scroll), "_slider", slider);
                // The two listeners link the views both ways: slider changes move the scroll view,
                // and scroll changes set the slider.
                slider.onValueChanged.AddListener(_ => link.ChangeScrollRectPos());
                scroll.onValueChanged.AddListener(link.SetSliderValueWithoutUpdatingScrollRect);
            });

            // Slider 0.25 sets the scroll view to 0.25, and scroll 0.75 sets the slider to 0.75;
            // the values settle instead of drifting.
            slider.value = 0.25f;
            Assert.Equal(0.25f, scroll.verticalNormalizedPosition);
            scroll.verticalNormalizedPosition = 0.75f;
            Assert.Equal(0.75f, slider.value);
            // SetScrollRectPos uses only the vector's y, 0.5, and both views end there.
            link.SetScrollRectPos(new Vector2(0, 0.5f));
            Assert.Equal((0.5f, 0.5f), (scroll.verticalNormalizedPosition, slider.value));
        }
    }
}
