/*
 * Singleton logging front end whose static log calls are passed to virtual instance methods on
 * TheInstance. Each call does nothing when Logging is off. Otherwise it goes to ConsoleManager
 * when that console was found at start and is active, and to Unity's Debug log when it is not.
 * Subclasses can override the Do methods to change where logs go.
 */
using RG.Core.Base;
using RG.Core.Flow.Abstractions;
using UnityEngine;

namespace RG.Core.Flow.Specialisations
{
    [System.Serializable]
    public class DebugManager : RGMonoBehaviourSingleton<DebugManager>, IManager
    {
        #region Constants
        private const string TIMESTAMP_FORMAT = "[{0}][{1}]";
        #endregion

        #region Fields
        //references
        private ConsoleManager _console;

        //inspector
        [SerializeField]
        private bool _logging = true;
        #endregion

        protected override void CustomStart()
        {
            base.CustomStart();
            // The console is looked up only once, here. Logs sent before this runs, or after the
            // console object is destroyed, go to Unity's Debug log, and a console that appears
            // later is not picked up.
            _console = ConsoleManager.TheInstance;
        }

        #region Logs

        #region Instance
        protected virtual void DoLog(string msg, Object context = null)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    _console.Log(msg);
                }
                else
                {
                    Debug.Log(msg, context);
                }
            }
        }

        /// <summary>
        /// Takes string arguments only, unlike the error and warning format variants, so callers
        /// must turn numbers into strings first.
        /// </summary>
        protected virtual void DoLogFormat(string format, params string[] args)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    // The message is passed as null, leaving ConsoleData to expand the format with
                    // its arguments.
                    _console.Log(null, null, format, args);
                }
                else
                {
                    // Follows string.Format rules: the format "Timer {0} added." with the argument
                    // "GameTimer" logs "Timer GameTimer added."
                    Debug.LogFormat(format, args);
                }
            }
        }

        protected virtual void DoLogError(string msg, Object context = null)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    _console.LogError(msg, context);
                }
                else
                {
                    Debug.LogError(msg, context);
                }
            }
        }

        protected virtual void DoLogErrorFormat(string format, Object context = null, params object[] args)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    _console.LogError(null, context, format, args);
                }
                else
                {
                    Debug.LogErrorFormat(context, format, args);
                }
            }
        }

        protected virtual void DoLogWarning(string msg, Object context = null)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    _console.LogWarning(msg, context);
                }
                else
                {
                    Debug.LogWarning(msg, context);
                }
            }
        }

        protected virtual void DoLogWarningFormat(string format, params object[] args)
        {
            if (Logging)
            {
                if (ActiveConsole)
                {
                    _console.LogWarning(null, null, format, args);
                }
                else
                {
                    Debug.LogWarningFormat(format, args);
                }
            }
        }
        #endregion

        #region Static
        /// <summary>
        /// Reads timers "GameTimer" and "PlayTimer", the ids the sessions register.
        /// </summary>
        private static string GenerateTimestamp()
        {
            TimeManager tmm = TimeManager.TheInstance;
            
            return string.Format(TIMESTAMP_FORMAT, tmm.GetTime("GameTimer"), tmm.GetTime("PlayTimer"));
        }

        public static void Log(string msg)
        {
            // Every static call goes through TheInstance, so a subclass's overrides of the Do
            // methods apply to static callers too.
            TheInstance.DoLog(msg);
        }

        public static void LogFormat(string format, params string[] args)
        {
            TheInstance.DoLogFormat(format, args);
        }

        public static void LogError(string msg, Object context = null)
        {
            TheInstance.DoLogError(msg, context);
        }

        public static void LogErrorFormat(string format, Object context = null, params object[] args)
        {
            TheInstance.DoLogErrorFormat(format, context, args);
        }

        public static void LogWarning(string msg, Object context = null)
        {
            TheInstance.DoLogWarning(msg, context);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            TheInstance.DoLogWarningFormat(format, args);
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Is logging active and displaying logs.
        /// </summary>
        public bool Logging
        {
            get { return _logging; }
            set { _logging = value; }
        }

        /// <summary>
        /// Can console be accessed.
        /// </summary>
        protected bool ActiveConsole
        {
            get
            {
                // Both conditions must hold; a console switched off through its Active flag sends
                // logs back to Unity's Debug log.
                return (_console != null) && _console.Active;
            }
        }
        #endregion
    }
}
