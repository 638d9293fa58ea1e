/*
 * Drives the in-world day counter from three digit sprites. It also drives the lamp colour and two
 * papers that mark an expedition or crafting as planned or ongoing. Awake subscribes to the
 * Visuals end-of-day layer at order 1 and to lamp updates, and OnDestroy removes both
 * subscriptions. During a day change, EndOfDayManager first calls UpdateClockBack to show the
 * previous day while the screen is covered. It then calls SpinClocks, which starts the digit
 * animations and switches to the current day 0.5 seconds later.
 */
using UnityEngine;
using RG.Lanterix.EventEditor;
using RG.Core.SaveSystem;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Survival
{
public class DayDisplayView : DisplayView
{
    [SerializeField] private SurvivalData _survivalData = null;
    [SerializeField] private EndOfDayListenerList _endOfDayListenerList = null;
    [SerializeField] private ComputerLampsListenerList _computerLampsListenerList = null;

    [SerializeField]
    [Tooltip("Image representing the leftmost digit of the day number.")]
    private SpriteRenderer _firstDigit;

    [SerializeField]
    [Tooltip("Image representing the middle digit of the day number.")]
    private SpriteRenderer _secondDigit;

    [SerializeField]
    [Tooltip("Image representing the rightmost digit of the day number.")]
    private SpriteRenderer _thirdDigit;

    [SerializeField]
    [Tooltip("List of images representing numerals 0-9 that will be used as the first (leftmost) digit.")]
    private List<Sprite> _firstDigitImages;

    [SerializeField]
    [Tooltip("List of images representing numerals 0-9 that will be used as the second (middle) digit.")]
    private List<Sprite> _secondDigitImages;

    [SerializeField]
    [Tooltip("List of images representing numerals 0-9 that will be used as the third (rightmost) digit.")]
    private List<Sprite> _thirdDigitImages;

    [SerializeField] private Sprite _nullDigit = null;
    [SerializeField] private Animator _leverPanelAnimator = null;
    [SerializeField] private Animator[] _digitsAnimations = null;

    [SerializeField] private SystemView.Lamps _lamps;
    [SerializeField] private SystemView.Lamps.ELampState _lampState;
    [SerializeField] private GameObject _expeditionDisplayPaper;
    [SerializeField] private GameObject _craftingDisplayPaper;
    [SerializeField] private ExpeditionData _expeditionData;
    [SerializeField] private CraftingData _craftingData;
    
    void Awake()
    {
        // Order 1 puts this before the lamp (2) and rationing (3) updates that EndOfDayManager
        // registers in the same layer. Any other listener asking for order 1 here is rejected.
        _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDay,EndOfDayListenerList.VISUALS_LAYER,1,this);
        _computerLampsListenerList.RegisterOnLampsUpdate(UpdateLampColor);
        // Called once immediately so the lamps are correct before the first lamp notification
        // arrives.
        UpdateLampColor();
    }

    void Start()
    {
        UpdateClock(_survivalData.CurrentDay);
        UpdateSystemPapers();
    }

    private void UpdateSystemPapers()
    {
        // Each paper is visible while its activity is either planned or ongoing, and hidden
        // otherwise.
        _expeditionDisplayPaper.SetActive((_expeditionData.RuntimeData.IsOngoing || _expeditionData.RuntimeData.IsPlanned));
        _craftingDisplayPaper.SetActive((_craftingData.RuntimeData.IsOngoing || _craftingData.RuntimeData.IsPlanned));
    }

    void OnDestroy()
    {
        _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDay, EndOfDayListenerList.VISUALS_LAYER);
        _computerLampsListenerList.UnregisterOnLampsUpdate(UpdateLampColor);
    }


    public void UpdateLampColor()
    {
        // Yellow blinking requires both conditions: the daily event is resolved and no game end is
        // pending. Any other combination gives red.
        if (_survivalData.DailyEventResolved && (!EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame))
        {
            _lampState = SystemView.Lamps.ELampState.YELLOW_BLINKING;
        }
        else
        {
            _lampState = SystemView.Lamps.ELampState.RED;
        }

        _lamps.SetLampBasedOnState(_lampState);
    }

    /// <summary>
    /// Shows the day before CurrentDay so that the later spin can reveal the new number.
    /// </summary>
    public void UpdateClockBack()
    {
        UpdateClock(_survivalData.CurrentDay - 1);
    }

    public void UpdateClock()
    {
        UpdateClock(_survivalData.CurrentDay);
    }

    /// <summary>
    /// Splits the day into hundreds, tens and units. For example, 47 gives 0, 4 and 7. All three
    /// checks test the hundreds digit against the first sprite list. With ten sprites, any day of
    /// 1000 or more (hundreds digit 10 or more) blanks all three digits with _nullDigit.
    /// </summary>
    private void UpdateClock(int day)
    {
        int firstDigit = day / 100;
        int secondDigit = (day / 10) % 10;
        int thirdDigit = (day) % 10;

        _firstDigit.sprite = firstDigit >= _firstDigitImages.Count ? _nullDigit : _firstDigitImages[firstDigit];
        _secondDigit.sprite = firstDigit >= _firstDigitImages.Count ? _nullDigit : _secondDigitImages[secondDigit];
        _thirdDigit.sprite = firstDigit >= _firstDigitImages.Count ? _nullDigit : _thirdDigitImages[thirdDigit];
    }

    /// <summary>
    /// By the Visuals layer, EndOfDayManager has already increased CurrentDay, unless days are
    /// being skipped. Resetting Spin clears any trigger left pending, so the digits do not spin
    /// until SpinClocks sets it again.
    /// </summary>
    public void OnEndOfDay()
    {
        UpdateClock(_survivalData.CurrentDay);
        _leverPanelAnimator.SetBool("Open",false);
        for (int i = 0; i < _digitsAnimations.Length; i++)
        {
            _digitsAnimations[i].ResetTrigger("Spin");
        }

        UpdateSystemPapers();
    }

    public void SpinClocks()
    {
        for (int i = 0; i < _digitsAnimations.Length; i++)
        {
            _digitsAnimations[i].SetTrigger("Spin");
        }

        // Invoke calls by name, so this reaches the public parameterless UpdateClock. Renaming
        // that method stops the update without any compile error.
        Invoke("UpdateClock",0.5f);
    }
}
}
