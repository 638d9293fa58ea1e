/*
 * Options screen controller that reads and writes the runtime data of a SettingsSO and applies it
 * to FMOD buses, I2 localization, screen resolution, fullscreen, quality level and Rewired
 * keyboard maps. Awake builds a list of screen sizes with duplicates that differ only in refresh
 * rate removed. OnEnable copies the current state into sliders, labels and toggles, skipping any
 * UI element that is not assigned. The update methods are called from UI events, store the new
 * value in the settings and apply it at once. SetAllSettings reapplies the stored audio, language
 * and control settings and then loads Rewired user data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RG.Core.GameVersion;
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;

namespace RG.Lanterix.Menu
{
    public class OptionsManager : MonoBehaviour
    {

        public SettingsSO settings;
        public Slider masterSlider;
        public Slider musicSlider;
        public Slider soundSlider;
        public Slider gammaSlider;
        public TextMeshProUGUI currentLang;
        public TextMeshProUGUI currentResolutionLabels;
        public TextMeshProUGUI currentQualityLabel;
        public Toggle fullscreenToggle;
        public GameObject toggleOn, toggleOff;
        /// <summary>
        /// Index into _resolutions of the size shown in the resolution label.
        /// </summary>
        private int currentRes;
        private int originalRes;
        [SerializeField]
        private string MASTER_BUS = "bus:/Master";
        [SerializeField]
        private string MUSIC_BUS = "bus:/Master/Music";
        [SerializeField]
        private string SFX_BUS = "bus:/Master/SFX";
        [SerializeField]
        private string ANIM_BUS = "bus:/Master/Animation";
        [SerializeField]
        private string UIMENU_BUS = "bus:/Master/UIMenu";

        [SerializeField]
        private LocalizedString[] qualityLocales;
        [SerializeField]
        private LanguagesTranslations langLocales;
        [SerializeField]
        private GameVersion _gameVersionData;
        [SerializeField]
        private TextMeshProUGUI _versionLabel;

        /// <summary>
        /// Bus handles; InitializeFmodBus must fill them before SetVolumes can use them.
        /// </summary>
        private FMOD.Studio.Bus _master, _music, _sfx, _anim, _uiMenu;

        /// <summary>
        /// Unique width and height pairs, in the order in which Screen.resolutions first lists
        /// them.
        /// </summary>
        private List<ResolutionWithoutRefreshRate> _resolutions = new List<ResolutionWithoutRefreshRate>();

        private void Awake()
        {
            ShowGameVersion();
            InitializeFmodBus();

            // Example: 1920x1080 at 60 Hz and at 144 Hz become a single 1920 x 1080 entry.
            foreach (Resolution resolution in Screen.resolutions)
            {
                bool isAdded = false;

                foreach (ResolutionWithoutRefreshRate addedResolution in _resolutions)
                {
                    if (addedResolution.Equals(resolution))
                    {
                        isAdded = true;
                        break;
                    }
                }

                if (!isAdded)
                {
                    _resolutions.Add(new ResolutionWithoutRefreshRate(resolution));
                }
            }
        }

        private void ShowGameVersion()
        {
            if (_gameVersionData != null)
            {
                // The label is left unchanged when no version data is assigned.
                _versionLabel.text = _gameVersionData.ToString();
            }
        }

        // ###################################################
        // ACCESSORS
        // ###################################################

        public void SetAllSettings()
        {
            // Fetches the bus handles again so SetVolumes works even when this runs before Awake.
            InitializeFmodBus();
            RefreshLanguage();
            SetVolumes();
            SetRewiredMap(settings.runtimeData.keyboardMap);

            if(Rewired.ReInput.userDataStore !=null)
            {
                // Loads saved Rewired bindings after the keyboard map has been chosen.
                Rewired.ReInput.userDataStore.Load();
            }
        }

        public void InitializeFmodBus()
        {
            _master = FMODUnity.RuntimeManager.GetBus(MASTER_BUS);
            _music = FMODUnity.RuntimeManager.GetBus(MUSIC_BUS);
            _sfx = FMODUnity.RuntimeManager.GetBus(SFX_BUS);
            _uiMenu = FMODUnity.RuntimeManager.GetBus(UIMENU_BUS);
            _anim = FMODUnity.RuntimeManager.GetBus(ANIM_BUS);
        }

        private void OnEnable()
        {
            RefreshVolSliders();
            RefreshGammaSliders();
            RefreshLanguage();
            RefreshCurrentRes();
            RefreshFullScreenToggle();
            RefreshQuality();
        }

        private void RefreshVolSliders()
        {
            if (musicSlider != null)
            {
                musicSlider.value = settings.runtimeData.musicVolume;
            }

            if (soundSlider != null)
            {
                soundSlider.value = settings.runtimeData.soundVolume;
            }

            if (masterSlider != null)
            {
                masterSlider.value = settings.runtimeData.masterVolume;
            }
        }


        private void RefreshGammaSliders()
        {
            if (gammaSlider == null)
            {
                return;
            }

            gammaSlider.value = settings.runtimeData.gammaVal;
        }

        private void RefreshLanguage()
        {
            // Without Steam, neither the language nor its label changes.
            if (!SteamManager.Initialized)
            {
                return;
            }

            string steamLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
            Debug.Log("Steam language :" + steamLanguage);

            // Three Steam names are mapped to Unity SystemLanguage names; any other Steam value is
            // passed through unchanged.
            if (steamLanguage.ToLower().Equals("schinese"))
            {
                steamLanguage = SystemLanguage.ChineseSimplified.ToString();
            }
            else if (steamLanguage.ToLower().Equals("tchinese"))
            {
                steamLanguage = SystemLanguage.ChineseTraditional.ToString();
            }
            else if (steamLanguage.ToLower().Equals("brazilian"))
            {
                steamLanguage = SystemLanguage.Portuguese.ToString();
            }

            // Steam overrides the chosen language only when Steam's language differs from the one
            // seen last time, or when none is stored yet. Example: previous is "english" and the
            // player picked French; while Steam still reports "english", French is kept, but if
            // Steam switches to "german", currentLanguage becomes "german".
            if (steamLanguage != settings.runtimeData.previousSteamLanguage || string.IsNullOrEmpty(settings.runtimeData.previousSteamLanguage))
            {
                Debug.Log("Steam language changed to " + steamLanguage);
                settings.runtimeData.previousSteamLanguage = steamLanguage;
                settings.runtimeData.currentLanguage = steamLanguage;
            }

            if (!string.IsNullOrEmpty(settings.runtimeData.currentLanguage))
            {
                LocalizationManager.CurrentLanguage = settings.runtimeData.currentLanguage;
            }

            if (currentLang == null)
            {
                return;
            }

            if (langLocales != null)
            {
                string currentLanguageCode = LocalizationManager.CurrentLanguageCode;
                // The label comes from langLocales, keyed by the active I2 language code.
                string name = langLocales.GetLangTranslation(currentLanguageCode);
                currentLang.text = name;
            }
        }

        private void RefreshFullScreenToggle()
        {
            if (fullscreenToggle == null)
            {
                return;
            }

            fullscreenToggle.isOn = Screen.fullScreen;
            // Two GameObjects show the toggle state; exactly one of them is active.
            toggleOn.SetActive(fullscreenToggle.isOn);
            toggleOff.SetActive(!fullscreenToggle.isOn);
        }

        private void RefreshQuality()
        {

            if (currentQualityLabel == null)
            {
                return;
            }

            int currentQuality = QualitySettings.GetQualityLevel();
            Debug.Log("current quality " + QualitySettings.names[currentQuality]);

            // Precondition: qualityLocales needs one entry for each quality level, in the same
            // order as QualitySettings.names.
            currentQualityLabel.text = qualityLocales[currentQuality];

        }

        // ###################################################
        // UPDATERS
        // ###################################################
        public void UpdateMusicVolume(Slider slider)
        {

            settings.runtimeData.musicVolume = slider.value;

            // Reapplies every bus volume, not only the music bus.
            SetVolumes();
        }

        public void UpdateSoundVolume(Slider slider)
        {

            settings.runtimeData.soundVolume = slider.value;

            SetVolumes();
        }

        public void UpdateMasterVolume(Slider slider)
        {
            settings.runtimeData.masterVolume = slider.value;

            SetVolumes();
        }

        public void UpdateGamma(Slider slider)
        {
            // Only stores the value; nothing in this class applies gamma.
            settings.runtimeData.gammaVal = slider.value;
        }

        public void NextLanguage()
        {
            string currentLanguage = LocalizationManager.CurrentLanguage;
            List<string> languages = LocalizationManager.GetAllLanguages(true);
            // If the current language is not in the list, IndexOf gives -1 and the increment
            // selects the first language.
            int currentLanguageIndex = languages.IndexOf(currentLanguage);
            ++currentLanguageIndex;
            // Wraps from the last language back to the first.
            if(currentLanguageIndex >= languages.Count)
            {
                currentLanguageIndex = 0;
            }

            LocalizationManager.CurrentLanguage = languages[currentLanguageIndex];
           
            settings.runtimeData.currentLanguage = LocalizationManager.CurrentLanguage;
            

            // Updates the language label and re-localizes the quality label in the new language.
            RefreshLanguage();
            RefreshQuality();
        }

        private void RefreshCurrentRes()
        {
            if (currentResolutionLabels == null)
            {
                return;
            }

            // Finds the entry that matches the current screen size; if none matches, currentRes
            // keeps its previous value.
            for (int i = 0; i < _resolutions.Count; i++)
            {
                if(_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height)
                {
                    currentRes = i;
                    break;
                }
            }

            // A step of 0 only refreshes the label and does not change the resolution.
            ChangeResolution(0);
        }

        public void ChangeResolution(int dir)
        {
            currentRes += dir;
            // Wraps in both directions. With 5 entries, +1 from index 4 gives 0, and -1 from index
            // 0 gives 4.
            if (currentRes >= _resolutions.Count) currentRes = 0;
            if (currentRes < 0) currentRes = _resolutions.Count - 1;

            currentResolutionLabels.text = _resolutions[currentRes].ToString();
            if (dir != 0)
            {
                ApplyRes(currentRes);
            }
        }

        public void ApplyRes(int id)
        {
            // Picks the matching display mode with the highest refresh rate.
            Resolution resolution = _resolutions[id].ToResolution();

            Debug.Log("setting resolution " + resolution.ToString());
            // Keeps the current fullscreen mode and changes only the size.
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        }

        public void UpdateToggleFullscreen()
        {
            if (fullscreenToggle == null)
            {
                return;
            }

            // Writes Screen.fullScreen only when it differs from the toggle.
            if(Screen.fullScreen != fullscreenToggle.isOn)
            {
                Screen.fullScreen = fullscreenToggle.isOn;
            }

            toggleOn.SetActive(fullscreenToggle.isOn);
            toggleOff.SetActive(!fullscreenToggle.isOn);
        }

        public void SetControlsScheme(KeyboardSchema schema)
        {
            // Ignores events from a toggle that is turned off, so only the newly selected schema
            // sets the map.
            if (!schema.toggle.isOn)
            {
                return;
            }

            Debug.Log("Current schema is " + schema.map);
            settings.runtimeData.keyboardMap = schema.map;
            SetRewiredMap(settings.runtimeData.keyboardMap);
        }

        private void SetRewiredMap(string map)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
            Rewired.Player.ControllerHelper.MapHelper maps = player.controllers.maps;
            // Disables every map in category id 3 before the chosen layout is enabled.
            IEnumerable<Rewired.ControllerMap> categoryMaps = maps.GetAllMapsInCategory(3);
            foreach (Rewired.ControllerMap m in categoryMaps) m.enabled = false;

            // Enables the maps in the "movement" category whose layout name equals the given map.
            maps.SetMapsEnabled(true, "movement", map);
        }

        public void UpdateNextQuality()
        {
            int qualityCount = QualitySettings.names.Length;
            int currentQuality = QualitySettings.GetQualityLevel();
            int nextQuality = currentQuality + 1;
            // Wraps from the highest quality level back to level 0.
            if (nextQuality >= qualityCount) nextQuality = 0;

            // Passing true applies expensive changes, such as anti-aliasing, right away.
            QualitySettings.SetQualityLevel(nextQuality, true);

            RefreshQuality();
        }

        // ###################################################
        // AUXILIARY
        // ###################################################
        public void SetVolumes()
        {
            _music.setVolume(settings.runtimeData.musicVolume);
            _sfx.setVolume(settings.runtimeData.soundVolume);
            // soundVolume drives the SFX, UI menu and animation buses together.
            _uiMenu.setVolume(settings.runtimeData.soundVolume);
            _master.setVolume(settings.runtimeData.masterVolume);
            _anim.setVolume(settings.runtimeData.soundVolume);
        }

        public void PlayAudio(string MusicSoundPath)
        {
            if (!string.IsNullOrEmpty(MusicSoundPath))
            {

                // Plays a one-shot at the world origin; a null or empty path plays nothing.
                FMODUnity.RuntimeManager.PlayOneShot(MusicSoundPath, new Vector3());
            }

        }
    }

    /// <summary>
    /// Screen size compared by width and height only, so display modes that differ in refresh rate
    /// count as equal.
    /// </summary>
    class ResolutionWithoutRefreshRate : IEquatable<ResolutionWithoutRefreshRate>
    {
        public int width;
        public int height;

        public ResolutionWithoutRefreshRate(int widht, int height)
        {
            this.width = widht;
            this.height = height;
        }

        public ResolutionWithoutRefreshRate(Resolution r)
        {
            this.width = r.width;
            this.height = r.height;
        }

        public override string ToString()
        {
            return width + " x " + height;
        }

        public Resolution ToResolution()
        {
            // Gathers every display mode of this size, across all refresh rates.
            List<Resolution> sameResolutions = new List<Resolution>();

            foreach (Resolution res in Screen.resolutions)
            {
                if (this.Equals(res))
                {
                    sameResolutions.Add(res);
                }
            }

            sameResolutions = sameResolutions.OrderByDescending(i => i.refreshRate).ToList();

            // Returns the highest refresh rate, or a default Resolution when no display mode
            // matches this size.
            return sameResolutions.FirstOrDefault();
        }

        public bool Equals(ResolutionWithoutRefreshRate other)
        {
            if (this.width == other.width && this.height == other.height)
            {
                return true;
            }

            return false;
        }

        public bool Equals(Resolution other)
        {
            if (this.width == other.width && this.height == other.height)
            {
                return true;
            }

            return false;
        }
    }
}
