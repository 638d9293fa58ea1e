/*
 * Drives the menu from a fresh start through StartWorld's ToMenu, presses buttons by invoking
 * their onClick handlers, runs frames with Loading until the scene load is over, then checks the
 * GameData that Game.Start returned. The tests cover a survival-only start with a chosen captain,
 * locked and unlocked missions in the carousel and the list, settings that survive a Restart over
 * the same data folder, and the parameters of a sound played at a point.
 */
using System.Linq;
using RG.Lanterix.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Start
{
    /// <summary>The rules and branches the menu's game starts rest on.</summary>
    public class StartRuleTests : StartWorld
    {
        [Fact]
        public void SurvivalOnlyStartsWithTheChosenCaptainAndTheSurvivalMission()
        {
            MenuManager menu = ToMenu();
            // Buttons are found by child name and clicked through onClick, so the menu's own
            // handlers run rather than a direct call.
            menu.transform.Find("SurvivalButton").GetComponent<Button>().onClick.Invoke();
            PickAstrocitizen pick = menu.GetComponentInChildren<PickAstrocitizen>();
            // CadetCleo is the captain expected at Characters[2] in the crew check below.
            pick.transform.Find("CadetCleo").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Menu/Survival", pick.title.text);
            // StartGame only begins the load; Loading then runs frames until it ends, before any
            // scene or data is checked.
            pick.StartGame();
            Loading();

            Assert.True(Loaded("Survival"));
            Assert.True(Data.OnlySurvival.Value);
            Assert.Same(Data.SurvivalMission, Data.MissionData.CurrentMission);
            // The crew in game holds only the chosen captain, no one else.
            Assert.Equal(new[] { Data.Characters[2] }, Data.CharacterList.CharactersInGame);
        }

        [Fact]
        public void LockedMissionsShowTheirRequirementAndOnlyUnlockedOnesLoadFromTheList()
        {
            MenuManager menu = ToMenu();
            GameObject carousel = menu.transform.Find("Missions").gameObject;
            carousel.SetActive(true);
            MissionSlotController locked = carousel.GetComponentsInChildren<MissionSlotController>().First(s => s.Mission == Data.Missions[2]);
            Assert.True(locked.transform.Find("Locked").gameObject.activeSelf);
            // The locked third mission shows its lock marker and a medal count of x 1.
            Assert.Equal("x 1", locked.transform.Find("MedalCount").GetComponent<TMPro.TextMeshProUGUI>().text);

            GameObject list = menu.transform.Find("MissionList").gameObject;
            list.SetActive(true);
            // The list's buttons are read only after a frame has run; the expected enabled pattern
            // leaves the third, locked mission's button off.
            EngineLoop.Step();
            Button[] buttons = list.GetComponentsInChildren<Button>();
            Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.enabled));
            // The second button loads Missions[1], with Characters[1] as the only crewmate and
            // OnlySurvival set.
            buttons[1].onClick.Invoke();
            Loading();

            Assert.True(Loaded("Survival"));
            Assert.Same(Data.Missions[1], Data.MissionData.CurrentMission);
            Assert.Equal(new[] { Data.Characters[1] }, Data.CharacterList.CharactersInGame);
            Assert.True(Data.OnlySurvival.Value);
        }

        [Fact]
        public void SettingsSavedFromTheMenuAreReadBackAndAppliedAtTheNextStart()
        {
            MenuManager menu = ToMenu();
            Slider music = menu.optionsManager.musicSlider;
            music.value = 0.2f;
            // Setting the slider's value alone is not enough here; UpdateMusicVolume is called
            // with the slider, then SaveSettings writes the settings under the test's data folder.
            menu.optionsManager.UpdateMusicVolume(music);
            menu.SaveSettings();
            // Restart resets the engine but keeps the folder, so the second ToMenu reads the saved
            // 0.2 back and applies it to the FMOD music bus.
            Restart();
            ToMenu();

            Assert.Equal(0.2f, Data.SettingsAsset.runtimeData.musicVolume);
            FMODUnity.RuntimeManager.GetBus("bus:/Master/Music").getVolume(out float volume, out _);
            Assert.Equal(0.2f, volume);
        }

        [Fact]
        public void ASoundPlayedAtAPointKeepsItsPitchAndPan()
        {
            MenuManager menu = ToMenu();

            // The three numbers are 0.5, 2 and -1; only pitch 2 and pan -1 are checked, read back
            // from the emitter's event instance.
            RG.Lanterix.Common.AudioManager.PlaySoundAtPoint("event:/UI/Click", menu.transform, 0.5f, 2f, -1f);

            FMOD.Studio.EventInstance sound = Object.FindObjectOfType<FMODUnity.StudioEventEmitter>().EventInstance;
            float[] values = new[] { "Pitch", "Pan" }.Select(name =>
            {
                sound.getParameter(name, out FMOD.Studio.ParameterInstance parameter);
                parameter.getValue(out float value);
                return value;
            }).ToArray();
            Assert.Equal(new[] { 2f, -1f }, values);
        }
    }
}
