/*
 * Abstract base for a system's display: derived classes report visibility, current and maximum
 * level, and lamp state, and this class turns those into active level objects and a red, yellow or
 * green lamp. Awake registers Refresh for end of day and, when a lamp list is assigned, the lamp
 * update callback, then applies both once; OnDestroy removes both registrations. Clicking still
 * opens the window through DisplayView.
 */
using System;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace RG.Lanterix.Survival
{
    public abstract class SystemView : DisplayView
    {
        [Serializable]
        public class Lamps
        {
            /// <summary>
            /// NONE leaves every lamp as it was.
            /// </summary>
            public enum ELampState
            {
                NONE,
                RED,
                YELLOW,
                YELLOW_BLINKING,
                GREEN
            }
                
            [Serializable]
            public class Lamp
            {
                public const string BLINKING_PARAMETER_NAME = "Blink";
                
                [SerializeField]
                private GameObject _lamp;
                [SerializeField]
                private Animator _animator;

                /// <summary>
                /// The lamp object is switched before the animator check, so an animator on that
                /// same object gets the blink flag only when the lamp is being shown.
                /// </summary>
                public void SetLampActive(bool visble, bool blinking = false)
                {
                    if (_lamp != null)
                    {
                        _lamp.SetActive(visble);
                    }
                    
                    if (_animator != null && _animator.gameObject.activeSelf)
                    {
                        _animator.SetBool(BLINKING_PARAMETER_NAME, blinking);
                    }
                }
            }

            [SerializeField]
            private Lamp _green;
            [SerializeField]
            private Lamp _yellow;
            [SerializeField]
            private Lamp _red;

            /// <summary>
            /// Every state except NONE shows exactly one lamp and hides the other two; only
            /// YELLOW_BLINKING asks for blinking.
            /// </summary>
            public void SetLampBasedOnState(ELampState lampState)
            {
                switch (lampState)
                {
                    case ELampState.NONE:
                        break;
                    case ELampState.RED:
                        _red.SetLampActive(true);
                        _green.SetLampActive(false);
                        _yellow.SetLampActive(false);
                        break;
                    case ELampState.YELLOW:
                        _green.SetLampActive(false);
                        _yellow.SetLampActive(true);
                        _red.SetLampActive(false);

                        break;
                    case ELampState.YELLOW_BLINKING:
                        _green.SetLampActive(false);
                        _yellow.SetLampActive(true, true);
                        _red.SetLampActive(false);
                        break;
                    case ELampState.GREEN:
                        _yellow.SetLampActive(false);
                        _red.SetLampActive(false);
                        _green.SetLampActive(true);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(lampState), lampState, null);
                }
            }
        }

        /// <summary>
        /// Refresh indexes this from 0 to MaxSystemLevel - 1, so it needs at least MaxSystemLevel
        /// entries.
        /// </summary>
        [SerializeField]
        private GameObject[] _levels;
        [SerializeField]
        private bool _disableOtherLevelsObjects;
        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;

        [SerializeField]
        private ComputerLampsListenerList _computerLampsListenerList;

        [SerializeField]
        private Lamps _lamps;

        public abstract bool Visible { get; }

        public abstract int SystemLevel { get; }

        public abstract int MaxSystemLevel { get; }

        public abstract Lamps.ELampState GetLampState { get; }

        private void Awake()
        {
            // Unregistered in OnDestroy with the same method and "Visuals" key.
            _endOfDayListenerList.RegisterOnEndOfDay(RefreshVisiblity, "Visuals", 5, this, true);

            // The lamp list is optional; without it the lamps are set once here and never updated.
            if (_computerLampsListenerList != null)
            {
                _computerLampsListenerList.RegisterOnLampsUpdate(UpdateSystemLights);
            }

            // Applying both now makes the display match the data before any end-of-day or lamp
            // notification.
            Refresh();
            UpdateSystemLights();
        }

        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(RefreshVisiblity, "Visuals");

            if (_computerLampsListenerList != null)
            {
                _computerLampsListenerList.UnregisterOnLampsUpdate(UpdateSystemLights);
            }
        }

        private void UpdateSystemLights()
        {
            _lamps.SetLampBasedOnState(GetLampState);
        }

        private void RefreshVisiblity()
        {
            Refresh();
        }

        /// <summary>
        /// Example with MaxSystemLevel 4 and SystemLevel 2: with _disableOtherLevelsObjects only
        /// index 1 is on, and without it indices 0 and 1 are on. A level of 0 leaves all off, and
        /// an invisible system hides all four.
        /// </summary>
        protected void Refresh()
        {
            if (!Visible)
            {
                for (int i = 0; i < MaxSystemLevel; i++)
                {
                    _levels[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < MaxSystemLevel; i++)
                {
                    if (_disableOtherLevelsObjects)
                    {
                        _levels[i].SetActive(i == SystemLevel - 1);
                    }
                    else if (!_disableOtherLevelsObjects)
                    {
                        _levels[i].SetActive(i <= SystemLevel - 1);
                    }
                }
            }
        }
    }
}
