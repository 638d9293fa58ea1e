/*
 * Runs the day transition and the covered scene start. On Start, the obscurer is shown at once and
 * InitializeEndOfDay fades the current day text in and out. EndOfDay starts ProcessEndOfDay, which
 * does the following in order: records stats, covers the screen, advances the day, and runs every
 * end-of-day listener layer. It then optionally plays a planet landing, shows the day number or
 * title with an optional count-up, and uncovers and spins the clock. Finally it fires day-started
 * listeners. Awake registers the lamp and rationing updates plus the designer assets, and
 * OnDestroy removes them. Instance points at the most recently awakened manager.
 */
using RG.Core;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using RG.Core.Base;
using RG.Lanterix.EventEditor;
using FMOD.Studio;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
public class EndOfDayManager : MonoBehaviour
{
    [Header("Basic Data")]
    public SurvivalData Data = null;

    public EndOfDayListenerList ListenerList = null;
    public ComputerLampsListenerList ComputerLampsListenerList = null;
    public RationingListenerList RationingListenerList = null;
    public PlanetLandingController PlanetLandingController = null;
    /// <summary>
    /// Seconds between the end of listener processing and the day text fading in.
    /// </summary>
    private const float WAIT_TIME_BEFORE_OPEN_ON_FIRST_DAY = 1f;

    [Header("Display")] public TextMeshProUGUI ObscurerText;
    public LoadingObscurerController Obscurer = null;
    public AlphaFadeController Text = null;
    public StarlogView StarlogView = null;
    public DayDisplayView DayDisplayView = null;
    public LocalizedString DayTitle = null;
    public bool DayTitleReplacesDayNumber = false;
    public float PostLoadingObscurerFadeoutDelay = 4;
    public float TextDisplayTime = 1;
    [SerializeField] private LocalizedString _textDay = null;
    [SerializeField] private ExpeditionData _expeditionData;

    [SerializeField]
    private bool _showDaySkipAnimation;

    [SerializeField] private float _timeBetweenNumbersDuringDaySkipAnimation = 0;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _skipDaySound = null;
    
    [SerializeField]
    private LocalizedString _endGameText;

    [SerializeField] private GlobalBoolVariable _isSurvivalInteractable;
    [Header("Custom systems")]
    [Tooltip(
        "This allows the designers to run chosen ReportEvents (without displaying text, obviously) during different moments of the end of day processing.\nEvents marked as Update will be run after most report events but before system events. Thats when rationing happened in Lanterix.\nEvents marked as System are happening when SystemEvents are run.\nEvents marked as Reset are run last in the processing, as cleanup. During that time the rationing decisions of the player from the previous day are reset in Lanterix.\n\nCAUTION! The end of day processing order is complex and fragile, use with care and test thoroughly.")]
    public List<CustomEndOfDayProcessingRegistrationData> EventRegistrationData =
        new List<CustomEndOfDayProcessingRegistrationData>();

    [SerializeField] private bool _storeSpacePlanetDaysStats = true;

    /// <summary>
    /// These waits are created once and reused across every transition.
    /// </summary>
    private WaitForSeconds _beforeTextDelay = new WaitForSeconds(WAIT_TIME_BEFORE_OPEN_ON_FIRST_DAY);

    private WaitForSeconds _obscurerShowTime = new WaitForSeconds(1.5f);
    private WaitForSeconds _textDisplayTime = new WaitForSeconds(1.0f);

    private const string SFX_BUS = "bus:/Master/SFX";

    private static EndOfDayManager _instance;
    public static EndOfDayManager Instance => _instance;

    /// <summary>
    /// The DisplayDay last shown. ProcessEndOfDay uses it to work out how many days the count-up
    /// must cover.
    /// </summary>
    private int _previousDay;

    /// <summary>
    /// Returns CurrentDay, not the DisplayDay used for the shown text.
    /// </summary>
    public int AcutalDay => Data.CurrentDay;

    void Awake()
    {
        _instance = this;
        
        // Orders 2 and 3 in the Visuals layer place these after DayDisplayView's order 1.
        ListenerList.RegisterOnEndOfDay(ComputerLampsListenerList.UpdateLampsOnEndOfDay,EndOfDayListenerList.VISUALS_LAYER,2,this);
        ListenerList.RegisterOnEndOfDay(RationingListenerList.UpdateRationingOnEndOfDay,EndOfDayListenerList.VISUALS_LAYER,3,this);

        // Only non-null, valid assets are registered. OnDestroy applies the same filter so that
        // each registration has a matching removal.
        if (EventRegistrationData != null && EventRegistrationData.Count>0)
        {
            for (int i = 0; i < EventRegistrationData.Count; i++)
            {
                if (EventRegistrationData[i]!=null && EventRegistrationData[i].IsValid() && ListenerList != null)
                {
                    EventRegistrationData[i].RegisterInEndOfDayListenerList(ListenerList);
                }
            }
        }

    }

    void OnDestroy()
    {
        ListenerList.UnregisterOnEndOfDay(ComputerLampsListenerList.UpdateLampsOnEndOfDay, EndOfDayListenerList.VISUALS_LAYER);
        ListenerList.UnregisterOnEndOfDay(RationingListenerList.UpdateRationingOnEndOfDay, EndOfDayListenerList.VISUALS_LAYER);

        if (EventRegistrationData != null && EventRegistrationData.Count > 0)
        {
            for (int i = 0; i < EventRegistrationData.Count; i++)
            {
                if (EventRegistrationData[i] != null && EventRegistrationData[i].IsValid() && ListenerList != null)
                {
                    EventRegistrationData[i].UnregisterFromEndOfDayListenerList(ListenerList);
                }
            }
        }
    }

    void Start()
    {
        // The scene starts fully covered, and InitializeEndOfDay uncovers it after its delay.
        Obscurer.InstantlyShowObscurer();
        StartCoroutine(InitializeEndOfDay());
        
    }

    public void EndOfDay()
    {
        StartCoroutine(ProcessEndOfDay());
    }


    private IEnumerator ProcessEndOfDay()
    {
        // Stats are counted once per EndOfDay call, before the screen is covered.
        StatsManager.Instance.AddGlobalData("SurvivedDays",1);
        
        PlanetDeck planet = _expeditionData.RuntimeData.CurrentPlanetDeck;
        if (_storeSpacePlanetDaysStats)
        {
            if (planet == null)
            {
                StatsManager.Instance.AddGlobalData("DaysInSpace",1);
            }
            else
            {
                StatsManager.Instance.AddGlobalData("DaysOnAllPlanet",1);
                // Planet days are split by asset name. A deck with any other name only adds to
                // DaysOnAllPlanet.
                if (planet.name == "Planet1")
                {
                    StatsManager.Instance.AddGlobalData("DaysOnPlanet1",1);
                }
                else if (planet.name == "Planet2")
                {
                    StatsManager.Instance.AddGlobalData("DaysOnPlanet2",1);
                }
                else if (planet.name == "Planet3")
                {
                    StatsManager.Instance.AddGlobalData("DaysOnPlanet3",1);
                }
            }
        }

        yield return Obscurer.ShowObscurer();
        // CurrentDay is advanced here only when DaysToSkip is 0. Otherwise this method leaves it
        // unchanged.
        if (Data.DaysToSkip == 0)
        {
            Data.CurrentDay++;
        }

       
        // Every listener layer runs while the screen is covered, including Visuals and the final
        // Reset layer.
        yield return ListenerList.NotifyEndOfDay();
        // Read after the listeners so any change they make to the day is shown. The same reasoning
        // applies to re-reading the planet on the next line.
        ObscurerText.text = string.Format(_textDay, Data.DisplayDay);
        planet = _expeditionData.RuntimeData.CurrentPlanetDeck;
        if (Data.ShouldLandOnPlanet)
        {
            // The SFX bus is muted and the obscurer is swapped for the landing view. Afterwards
            // the obscurer is shown again before the landing view is disabled, so the swap stays
            // covered. Clearing ShouldLandOnPlanet makes the landing play once.
            Bus bus = FMODUnity.RuntimeManager.GetBus(SFX_BUS);
            PlanetLandingController.gameObject.SetActive(true);
            Obscurer.gameObject.SetActive(false);
            bus.setMute(true);
            yield return PlanetLandingController.LandOnPlanet(planet);
            Obscurer.gameObject.SetActive(true);
            yield return Obscurer.ShowObscurer();
            PlanetLandingController.gameObject.SetActive(false);
            bus.setMute(false);
            Data.ShouldLandOnPlanet = false;
        }

        // A title that replaces the number goes straight into the obscurer text and is cleared, so
        // it shows on this transition only.
        if (DayTitleReplacesDayNumber && DayTitle != null && DayTitle.mTerm != null &&
            !string.IsNullOrEmpty(DayTitle.ToString()))
        {
            ObscurerText.text = DayTitle.ToString();
            DayTitle = null;
        }

        yield return _beforeTextDelay;

        // Example: _previousDay 5 and DisplayDay 8 gives 3. The text starts at day 6 and fades in,
        // then the loop shows days 7 and 8, each with the skip sound and a wait. This overwrites
        // any title set above. At 1 or fewer, the text stays as already set.
        int skippedDays = Data.DisplayDay - _previousDay;
        if (_showDaySkipAnimation && skippedDays > 1)
        {
            int startDay = _previousDay + 1;
            ObscurerText.text = string.Format(_textDay, startDay);
        }
        
        yield return Text.FadeIn();

        if (_showDaySkipAnimation && skippedDays > 1)
        {
            for (int i = 2; i <= skippedDays; i++)
            {
                int day = _previousDay + i;
                ObscurerText.text = string.Format(_textDay, day);
                AudioManager.PlaySound(_skipDaySound);
                yield return new WaitForSeconds(_timeBetweenNumbersDuringDaySkipAnimation);
            }
        }

        // While still covered, the clock is set to the day before CurrentDay. SpinClocks, after
        // the uncover, reveals the new number.
        yield return _obscurerShowTime;
        if (DayDisplayView != null)
            DayDisplayView.UpdateClockBack();

        yield return Obscurer.HideObscurer();
        yield return Text.FadeOut();

        if (DayDisplayView != null)
            DayDisplayView.SpinClocks();

        // A title that does not replace the number is shown after the reveal as its own fade in
        // and out, with a fixed 1-second hold, and is then cleared.
        if (!DayTitleReplacesDayNumber && DayTitle != null && DayTitle.mTerm != null &&
            !string.IsNullOrEmpty(DayTitle.ToString()))
        {
            ObscurerText.text = DayTitle.ToString();
            yield return Text.FadeIn();
            yield return _textDisplayTime;
            yield return Text.FadeOut();
            DayTitle = null;
        }

        // _previousDay is updated here so the next transition counts skipped days from this one.
        // Clickaway is unblocked only at the very end.
        ListenerList.NotifyDayStarted();
        _previousDay = Data.DisplayDay;
        Singleton<GameManager>.Instance.RaycastCatcher.SetClickawayBlocked(false);

    }

    /// <summary>
    /// Gamepad input stays blocked for the whole intro. The end-game text replaces the day number
    /// only when the interactable flag exists, is false and the text is non-empty. _previousDay is
    /// set here so the first EndOfDay computes skipped days from the starting day.
    /// </summary>
    private IEnumerator InitializeEndOfDay()
    {
        Singleton<HandCursor>.Instance.IsGamepadInputBlocked = true;
        if (_isSurvivalInteractable != null && !_isSurvivalInteractable.Value &&
            !string.IsNullOrEmpty(_endGameText))
        {
            ObscurerText.text = _endGameText;
        }
        else
        {
            ObscurerText.text = string.Format(_textDay, Data.DisplayDay);
        }

        
        _previousDay = Data.DisplayDay;
        yield return new WaitForSeconds(PostLoadingObscurerFadeoutDelay);
        
        yield return Text.FadeIn();
        yield return new WaitForSeconds(TextDisplayTime);
        yield return Obscurer.HideObscurer();
        yield return Text.FadeOut();
        Singleton<HandCursor>.Instance.IsGamepadInputBlocked = false;
    }
}
}
