/*
 * Runs the end-of-game screen from awake: it registers itself as the shared instance, maps each
 * child text controller by its text id, executes the startup node functions and branches on
 * whether the game was won. A won game with slideshows enabled shows the built slide list one
 * slide at a time behind the loading obscurer, and DisplayText writes localized text into the
 * mapped slots by id. Hiding the ending, a loss, or a win without slideshows all lead to the
 * summary coroutine. It reveals the result, day count and medal panels in turn, waiting on each
 * show animation, before the exit, share and stats elements appear.
 */
using RG.Core.Base;
using UnityEngine;
using System.Collections;
using RG.Lanterix.EndGameEditor;
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Common;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Controls the end of game screen.
    /// Loads the proper end game slides if the game is won.
    /// Shows a summary of endgame factors
    /// </summary>
    public class EndOfGameViewManager : RGMonoBehaviour
    {
        /// <summary>
        /// Set either by the first instance to awake or lazily by a scene search in the Instance
        /// getter.
        /// </summary>
        private static EndOfGameViewManager _instance;
        public static EndOfGameViewManager Instance
        {
            get
            {
                // The lazy lookup lets callers reach the manager even before its CustomAwake has
                // run.
                if (_instance == null)
                {
                    FindInstanceInScene();
                }
                return _instance;
            }
        }
        private static void FindInstanceInScene()
        {
            // On failure the field stays null, so each later Instance access searches again and
            // logs the error again.
            _instance = FindObjectOfType<EndOfGameViewManager>();
            if (_instance == null)
            {
                Debug.LogError("No EndOfGameViewManager in scene!");
            }
        }

        [Header("Game data")]
        [SerializeField]
        private EndGameData _endGameData;
        [SerializeField]
        private CharacterList _characterList;

        [SerializeField]
        private SoundSlot _soundSlotForGameWonJingle;
        [SerializeField]
        private SoundSlot _soundSlotForGameLostJingle;

        [Header("Ending UI elements")]
        [SerializeField]
        private GameObject _previousButton;
        [SerializeField]
        private GameObject _nextButton;
        [SerializeField]
        private GameObject _hideEndingButton;
        [SerializeField]
        private GameObject _exitToMenuButton;
        [SerializeField]
        private GameObject _shareToSocialButton;
        [SerializeField]
        private LoadingObscurerController _obscurerController;
        [SerializeField]
        private CanvasGroup _endingUiCanvasGroup;
        [SerializeField]
        private Button _showTextButton;
        /// <summary>
        /// Guards against starting a second fade while one is running; it is reset when a fade
        /// finishes and whenever slide 0 is shown.
        /// </summary>
        bool _showTextButtonClicked = false;
        
        /// <summary>
        /// Index into _slideList. It starts at the first slide, and the navigation handlers never
        /// move it below 0 or past the last slide.
        /// </summary>
        private int _currentSlide = 0;

        [Header("Panels")]
        [SerializeField]
        private GameObject _endingPanel;
        [SerializeField]
        private GameObject _winPanel;
        [SerializeField]
        private GameObject _lostPanel;
        [SerializeField]
        private GameObject _statsPanel;
        [SerializeField]
        private GameObject _dayCountPanel;
        [SerializeField]
        private GameObject _medalPanel;
        [SerializeField]
        private Image _questSlideTextBackground;

        [Header("Settings")]
        [Tooltip("If this is set to true, slideshows will be displayed if the game is won. If this is false, no slideshows will ever be displayed.")]
        [SerializeField]
        private bool _slideshowsEnabled = true;
        [SerializeField]
        private bool _daysSurvivedPanelEnabled = true;
        [SerializeField]
        private bool _medalsEnabled = true;
        [SerializeField]
        private bool _playWinJingle = true;
        [SerializeField]
        private bool _playLoseJingle = true;

        /// <summary>
        /// SetupSlideList clears and rebuilds this list on a won game with slideshows enabled, so
        /// entries set in the inspector are discarded then.
        /// </summary>
        [SerializeField]
        private List<EndGameCanvas> _slideList = new List<EndGameCanvas>();
        [Tooltip("The functions in this list will be run in order, before the slide list canvases are evaluated.")]
        [SerializeField]
        private List<NodeFunction> _runOnStartup = new List<NodeFunction>();
        /// <summary>
        /// Seconds for the ending text canvas to fade from alpha 0 to full.
        /// </summary>
        [SerializeField]
        private float _textFadeInTime = 1.0f;

        /// <summary>
        /// Keyed by EndGameTextId value equality, so two controllers whose ids share a string
        /// cannot both be registered.
        /// </summary>
        Dictionary<EndGameTextId, EndGameTextController> textControllers = new Dictionary<EndGameTextId, EndGameTextController>();

        protected override void CustomAwake()
        {
            // Only the first manager to awake becomes the instance; a later one still runs its own
            // setup but is not returned by Instance.
            if(_instance == null)
            {
                _instance = this;
            }
            // Passing true includes inactive children, so text slots under panels that are
            // currently disabled are registered too.
            var controllers = GetComponentsInChildren<EndGameTextController>(true);
            for (int i = 0; i < controllers.Length; i++) {
                // Dictionary.Add throws on a duplicate id, which stops the rest of this setup.
                textControllers.Add(controllers[i].textId, controllers[i]);
                Debug.LogFormat("Added text with id {0} to dictionary", controllers[i].textId);
            }
            if (_runOnStartup != null && _runOnStartup.Count > 0)
            {
                for (int i = 0; i < _runOnStartup.Count; i++)
                {
                    if (_runOnStartup[i] != null)
                    {
                        // Each function runs with a null argument, before the win check below
                        // reads the end game data.
                        _runOnStartup[i].Execute(null);
                    }
                }
            }

            if (_endGameData.RuntimeData.IsGameWon)
            {
                // The won jingle plays only when slideshows are off; the slideshow path starts
                // without a jingle.
                if (_slideshowsEnabled)
                {
                    // The list must be built before the first refresh, which runs the slide at
                    // _currentSlide.
                    SetupSlideList();
                    _endingPanel.SetActive(true);
                    StartCoroutine(RefreshEndingSlideshowDisplay());
                }
                else
                {
                    TurnOnWinLosePanel();
                    if (_playWinJingle && IsSoundSlotValid(_soundSlotForGameWonJingle))
                    {
                        PlayJingle(_soundSlotForGameWonJingle);
                    }
                }
            }
            else
            {
                // A loss always goes straight to the summary panels, with the lost jingle if it is
                // enabled and configured.
                TurnOnWinLosePanel();
                if (_playLoseJingle && IsSoundSlotValid(_soundSlotForGameLostJingle))
                {
                    PlayJingle(_soundSlotForGameLostJingle);
                }
            }
        }

        private bool IsSoundSlotValid(SoundSlot slot)
        {
            // A slot counts as playable only when it has a non-empty event name.
            return slot != null && !string.IsNullOrEmpty(slot.SoundEventName);
        }

        private void PlayJingle(SoundSlot slot)
        {
            // The created FMOD instance is started and not kept.
            FMODUnity.RuntimeManager.CreateInstance(slot.SoundEventName).start();
        }

        private IEnumerator ShowWinLoseSummary()
        {
            SummaryPanelAnimationController animController = null;
            // The obscurer is lifted first, because the hide-ending path leaves it shown.
            yield return _obscurerController.HideObscurer();

            // Exactly one of the win and lost panels is left active.
            if (_endGameData.RuntimeData.IsGameWon)
            {
                _winPanel.SetActive(true);
                _lostPanel.SetActive(false);
                animController = _winPanel.GetComponent<SummaryPanelAnimationController>();
                if(animController != null)
                {
                    // Yielding on the show animation makes each later panel appear only after this
                    // one has reached its visible state.
                    yield return (animController.RunShowAnimation());
                }
            }
            else
            {
                _winPanel.SetActive(false);
                _lostPanel.SetActive(true);
                animController = _lostPanel.GetComponent<SummaryPanelAnimationController>();
                if(animController != null)
                {
                    yield return (animController.RunShowAnimation());
                }
            }

            if (_daysSurvivedPanelEnabled)
            {
                _dayCountPanel.SetActive(true);
                animController = _dayCountPanel.GetComponent<SummaryPanelAnimationController>();
                if (animController != null)
                {
                    yield return (animController.RunShowAnimation());
                }
            }

            if (_medalsEnabled)
            {
                // The medal panel is shown only while a mission is ongoing; with medals disabled,
                // the panel is left as it was.
                if (MissionManager.Instance.IsMissionOngoing())
                {
                    _medalPanel.SetActive(true);
                    animController = _medalPanel.GetComponent<SummaryPanelAnimationController>();
                    if (animController != null)
                    {
                        yield return (animController.RunShowAnimation());
                    }
                }
                else
                {
                    _medalPanel.SetActive(false);
                }
            }

            // These come last, so exit and share appear only after every enabled panel animation
            // has finished.
            _exitToMenuButton.SetActive(true);
            _shareToSocialButton.SetActive(true);
            _statsPanel.SetActive(true);

            yield return null;
        }

        /// <summary>
        /// Public entry to the summary; awake calls it for a loss or for a win without slideshows.
        /// </summary>
        public void TurnOnWinLosePanel()
        {
            StartCoroutine(ShowWinLoseSummary());
        }

        //------------------ SLIDE SHOW ------------------//

        private void SetupSlideList()
        {
            // The list is rebuilt from scratch in this order: main quest summary, non-captain
            // personal epilogues in character list order, the captain's slide, then the session
            // summary. Example: both summaries, two crew epilogues and the captain give five
            // slides, indices 0 to 4.
            _slideList.Clear();

            // add the main quest results
            if (_endGameData.RuntimeData.MainQuestSummary != null)
            {
                _slideList.Add(_endGameData.RuntimeData.MainQuestSummary);
            }

            // add personal epilogues for crew members other than the captain
            for (int i = 0; i < _characterList.CharactersInGame.Count; i++)
            {
                // A crew member needs the runtime flag, must not be the captain and must have an
                // epilogue asset.
                if (_characterList.CharactersInGame[i].RuntimeData.ShowsEndOfGameSlide &&
                    !_characterList.CharactersInGame[i].RuntimeData.IsCaptain &&
                    _characterList.CharactersInGame[i].StaticData.PersonalEpilogue != null)
                {
                    _slideList.Add(_characterList.CharactersInGame[i].StaticData.PersonalEpilogue);
                }
            }

            if (_characterList.GetCaptain().RuntimeData.ShowsEndOfGameSlide)
            {
                // A fate set during play replaces the captain's default epilogue.
                if (_endGameData.RuntimeData.CaptainsFate == null)
                {
                    _slideList.Add(_characterList.GetCaptain().StaticData.CaptainEpilogue);
                }
                else
                {
                    _slideList.Add(_endGameData.RuntimeData.CaptainsFate);
                }
            }

            if (_endGameData.RuntimeData.SessionSummary != null)
            {
                _slideList.Add(_endGameData.RuntimeData.SessionSummary);
            }
        }

        public void OnPreviousButtonClick()
        {
            // Both arrows are hidden at once so a second click can't start another refresh
            // mid-transition; RefreshEndingButtons shows them again.
            _previousButton.SetActive(false);
            _nextButton.SetActive(false);
            // At the first slide the index stays 0, but the slide is still refreshed and run
            // again.
            if (_currentSlide > 0)
            {
                _currentSlide--;
            }
            StartCoroutine(RefreshEndingSlideshowDisplay());
        }

        public void OnNextButtonClick()
        {
            _previousButton.SetActive(false);
            _nextButton.SetActive(false);
            // At the last slide the index stays put and the same slide runs again.
            if (_currentSlide < (_slideList.Count - 1))
            {
                _currentSlide++;
            }
            StartCoroutine(RefreshEndingSlideshowDisplay());
        }

        private IEnumerator RefreshEndingSlideshowDisplay()
        {
            // Everything below happens while the obscurer covers the screen.
            yield return _obscurerController.ShowObscurer();
            if (_currentSlide == 0) // If it's at the start of the endings
            {
                // On the first slide, the ending text canvas is hidden and the show-text button is
                // re-armed, so the text appears only after a click; going back to slide 0 with
                // Previous hides it again.
                _showTextButton.interactable = true;
                _showTextButton.GetComponent<Image>().raycastTarget = true;
                _showTextButtonClicked = false;
                _endingUiCanvasGroup.alpha = 0;
                if(_questSlideTextBackground != null)
                {
                    Color c = _questSlideTextBackground.color;
                    // The quest text background is semi-transparent at alpha 0.55 on the first
                    // slide only, and fully transparent on every other slide.
                    c.a = 0.55f;
                    _questSlideTextBackground.color = c;
                }
            }
            else
            {
                if (_questSlideTextBackground != null)
                {
                    Color c = _questSlideTextBackground.color;
                    c.a = 0f;
                    _questSlideTextBackground.color = c;
                }
            }

            // Clearing every slot first keeps text from the previous slide from showing on the
            // next one.
            foreach(KeyValuePair<EndGameTextId, EndGameTextController> pair in textControllers)
            {
                pair.Value.SetText(string.Empty);
            }

            // Visuals are reset before the slide runs and updated after it, so the slide's changes
            // are applied on top of a reset.
            VisualsManager.Instance.ResetAllVisuals();
            // With no slides, nothing runs but the buttons still refresh: Count-1 is -1, so
            // Previous and Next hide and the hide-ending button shows.
            if (_slideList.Count > 0)
            {
                yield return _slideList[_currentSlide].Run();
            }
            VisualsManager.Instance.UpdateAllVisuals();

            // The buttons are set for the new index before the obscurer lifts.
            RefreshEndingButtons();
            yield return _obscurerController.HideObscurer();
        }

        public void DisplayText(EndGameTextId textId, string localizedText)
        {
            // Unknown ids are logged as warnings rather than thrown; only controllers found at
            // awake are known.
            if (textControllers.ContainsKey(textId))
            {
                textControllers[textId].SetText(localizedText);
            }
            else
            {
                Debug.LogWarningFormat("Trying to display text for EndGameTextId {0} thats not registered in dictionary", textId);
            }
        }

        private void RefreshEndingButtons()
        {
            // Example with five slides: at index 0 only Next shows; at index 4 Previous and the
            // hide-ending button show and Next hides.
            _previousButton.SetActive(_currentSlide > 0);
            _nextButton.SetActive(_currentSlide < (_slideList.Count - 1));
            _hideEndingButton.SetActive(_currentSlide >= (_slideList.Count - 1));
        }

        /// <summary>
        /// This gets wired up to the OnShowTextButtonClicked UnityEvent in the editor
        /// </summary>
        public void OnShowTextButtonClicked()
        {
            // Clicks during a running fade are ignored.
            if (!_showTextButtonClicked)
            {
                _showTextButtonClicked = true;
                StartCoroutine(OnShowTextButtonClickedCoroutine());
            }
        }

        public IEnumerator OnShowTextButtonClickedCoroutine()
        {
            // Fades by frame time. With _textFadeInTime 1 at 60 frames per second, alpha rises
            // about 0.017 per frame, taking about a second from 0. The loop stops above 0.99, and
            // alpha is then snapped to 1.
            while (_endingUiCanvasGroup.alpha < 0.99)
            {
                _endingUiCanvasGroup.alpha += Time.deltaTime / _textFadeInTime;
                yield return new WaitForEndOfFrame();
            }
            _endingUiCanvasGroup.alpha = 1;
            // After the fade, the button no longer takes clicks or raycasts, and later slides keep
            // the text visible because only slide 0 sets alpha back to 0.
            _showTextButton.interactable = false;
            _showTextButton.GetComponent<Image>().raycastTarget = false;
            _showTextButtonClicked = false;
            yield return null;
        }

        public void OnHideEndingButtonClick()
        {
            StartCoroutine(OnHideEndingButtonClickCoroutine());
        }

        public IEnumerator OnHideEndingButtonClickCoroutine()
        {
            // The obscurer stays up through the panel switch and the visual refresh;
            // ShowWinLoseSummary lifts it as its first step.
            yield return _obscurerController.ShowObscurer();
            _endingPanel.SetActive(false);
            VisualsManager.Instance.ResetAllVisuals();
            VisualsManager.Instance.UpdateAllVisuals();
            yield return ShowWinLoseSummary();
        }

        //------------------ BUTTONS IN ENDING ------------------//

        public void OnReturnToMenuButtonClick()
        {
            // Both scenes are looked up by name and handed to GameManager.LoadMenu to unload.
            List<Scene> scenesToUnload = new List<Scene>();
            scenesToUnload.Add(SceneManager.GetSceneByName("Survival"));
            scenesToUnload.Add(SceneManager.GetSceneByName("EndOfGame"));
            GameManager.Instance.LoadMenu(scenesToUnload);
        }
    }
}
