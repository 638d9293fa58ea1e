using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Main script for Starlog knob section.
    /// </summary>
    public class KnobController : MonoBehaviour, IRefreshInteractable
    {
        [Header("Data")]
        [SerializeField] EndOfDayListenerList _endOfDayListenerList = default;

        [Header("Scene References")]
        [SerializeField] StarlogPanelController[] _starlogPanels = default; //Holds references to all panel types available in Starlog.
        [SerializeField] DayInfoController _dayInfoController = default; //holds DayInfoController MonoBehavior type.
        [SerializeField] Toggle[] _toggles = default; //Holds references to Toggles of StarlogPanelNavigation class.
        [SerializeField] Transform _knobButton = default; //point to Knob Button that's seen on Starlog.

        EStarlogPanelType _currentPanelType = default; //What kind of Starlog panel is currently enabled?
        int _currentPanelIndex = 0;

        private const float TURN_ANGLE = 90; //random value but seems to fit game.  //Sound knob should turn
        /// <summary>
        /// Passed as the priority when registering the reset with the end-of-day listener list.
        /// </summary>
        private const int RESET_LISTENER_LIST_PRIORITY = 35;

        [Header("FMod emitter")]
        [SerializeField] OnUIClickedSoundPlayer _soundEmitter = default; //FModSound event emitter

        private FMOD.Studio.PLAYBACK_STATE playbackState; //we cannot nstop the emitter because it is too fast and sound will not play




        /// <summary>
        /// Starts on the report panel. _currentPanelType is still its default here, so the first
        /// disable call hides the panel of that default type.
        /// </summary>
        private void Awake()
        {
            SwitchToPanel(EStarlogPanelType.REPORT);
            // Registered under the key "Reset". OnDestroy must unregister with the same key or the
            // list keeps a callback into a destroyed object.
            _endOfDayListenerList.RegisterOnEndOfDay(ResetStarlogPanelToReport, "Reset", RESET_LISTENER_LIST_PRIORITY, this);
        }

        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(ResetStarlogPanelToReport, "Reset");
        }





        /// <summary>
        /// Immidiatelly set Starlog panel to the Report section.
        /// </summary>
        private void ResetStarlogPanelToReport()
        {
            SwitchToPanel(EStarlogPanelType.REPORT);

            // Toggles are set without raising value-change events. Going through isOn would call
            // OnStarlogButtonPressed again and switch panels a second time.
            _toggles[0].GetComponent<KnobToggle>().SetToggleWithoutInvokingValueChange(true);

            for (int i = 1; i < _toggles.Length; i++)
            {
                _toggles[i].GetComponent<KnobToggle>().SetToggleWithoutInvokingValueChange(false);
            }

            //reset the sound emitter at the end of the day
            _soundEmitter.FModEvent.getPlaybackState(out playbackState);
            // Only an event still in STARTING is stopped, so the knob click sound is cut only if
            // the day ends before it plays.
            if (playbackState == FMOD.Studio.PLAYBACK_STATE.STARTING)
            {
                _soundEmitter.FModEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
        }





        public void OnStarlogKnobPressed()
        {
            SwitchToNextPanel();
        }

        /// <summary>
        /// initially used by  only toggle switching but is used by knob interaction as well. 
        /// </summary>
        /// <param name="intType">Toggle Id.</param>
        public void OnStarlogButtonPressed(int intType)
        {
            // The toggle id is cast straight to the enum, so each toggle's index must match the
            // numeric value of its panel type.
            EStarlogPanelType type = (EStarlogPanelType)intType;

            _dayInfoController.SetKnobState(type);
            _dayInfoController.RefreshInteractable();

            SwitchToPanel(type);
        }

        private void DisablePanelOfType(EStarlogPanelType type)
        {
            for (int i = 0; i < _starlogPanels.Length; i++)
            {
                if (_starlogPanels[i].PanelType == type)
                {
                    _starlogPanels[i].gameObject.SetActive(false);
                    // This assumes _toggles and _starlogPanels are parallel arrays in the same
                    // order. A shorter _toggles array would throw here.
                    _toggles[i].GetComponent<GlowController>().SetEnabled(false);
                    break;
                }
            }
        }

        /// <summary>
        /// Order matters. The old type is disabled before _currentPanelType is overwritten, and
        /// EnablePanelOfType reads _currentPanelType, not its argument.
        /// </summary>
        private void SwitchToPanel(EStarlogPanelType type)
        {
            DisablePanelOfType(_currentPanelType);
            _currentPanelType = type;

            _currentPanelIndex = EnablePanelOfType(type);

            UpdateKnobRotation();
        }

        /// <summary>
        /// Listener for KnobToggle belonged to knob
        /// </summary>
        private void SwitchToNextPanel()
        {
            // Stepping goes by array index and wraps from the last panel to 0. With four panels
            // the index runs 0, 1, 2, 3, 0.
            _starlogPanels[_currentPanelIndex].gameObject.SetActive(false);
            _toggles[_currentPanelIndex].GetComponent<GlowController>().SetEnabled(false);

            if ((_currentPanelIndex + 1) >= _starlogPanels.Length)
            {
                _currentPanelIndex = 0;
            }
            else
            {
                _currentPanelIndex++;
            }

            _starlogPanels[_currentPanelIndex].gameObject.SetActive(true);
            // Setting isOn here raises the toggle's value-change event, which routes through
            // OnStarlogButtonPressed and SwitchToPanel for the same type.
            _toggles[_currentPanelIndex].isOn = true;
            _currentPanelType = _starlogPanels[_currentPanelIndex].PanelType;

            UpdateKnobRotation();
        }

        /// <summary>
        /// Enables panel of given type. Returns index of that type!
        /// </summary>
        /// <param name="type">Panel Type to enable.</param>
        /// <returns>Index of enabled panel.</returns>
        private int EnablePanelOfType(EStarlogPanelType type)
        {
            for (int i = 0; i < _starlogPanels.Length; i++)
            {
                if (_starlogPanels[i].PanelType == _currentPanelType)
                {
                    _starlogPanels[i].gameObject.SetActive(true);
                    _toggles[i].GetComponent<GlowController>().SetEnabled(true);

                    return i;
                }
            }

            // Thrown when no panel of the type is in _starlogPanels, so every enum value reachable
            // from a toggle needs a panel.
            throw new UnityException("You're trying to enable panel that is not existing! " + type);
        }

        private void UpdateKnobRotation()
        {
            // Each index step turns the knob 90 degrees clockwise, so index 2 gives -180 degrees
            // on z.
            _knobButton.localRotation = Quaternion.Euler(new Vector3(0, 0, _currentPanelIndex * -TURN_ANGLE));
        }




        public void RefreshInteractable()
        {
            foreach (Toggle toggle in _toggles)
            {
                toggle.interactable = true;
            }
        }
    }
}
