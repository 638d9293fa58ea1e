/*
 * Singleton console that forwards info, warning and error messages, with an optional format and
 * arguments, to its serialized ConsoleData, which also handles export and reset. Active is
 * switched on in CustomAwake, and DebugManager sends its logs here only while it is true.
 */
using UnityEngine;
using RG.Core.Base;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public class ConsoleManager : RGMonoBehaviourSingleton<ConsoleManager>, IManager, IDataOwner<ConsoleData>
    {
        #region Fields
        //inspector
        [SerializeField]
        private bool _active = false;

        #region IDataOwner
        [SerializeField]
        private ConsoleData _data = null;
        #endregion
        #endregion

        protected override void CustomAwake()
        {
            base.CustomAwake();

            // Overwrites the serialized value, so the console is on after awake whatever the
            // inspector holds; set Active afterwards to turn it off.
            _active = true;
        }

        public void ExportLog()
        {
            _data.Save();
        }

        public void Log(string msg, Object context = null, string format = null, params object[] args)
        {
            // The argument order changes here, because ConsoleData takes format before context.
            // _data must be assigned, since none of these methods checks it for null.
            _data.LogInfo(msg, format, context, args);
        }

        public void LogWarning(string msg, Object context = null, string format = null, params object[] args)
        {
            _data.LogWarning(msg, format, context, args);
        }

        public void LogError(string msg, Object context = null, string format = null, params object[] args)
        {
            _data.LogError(msg, format, context, args);
        }

        public void ResetData()
        {
            _data.ResetData();
        }

        #region Properties
        /// <summary>
        /// Get or set data owner
        /// </summary>
        public ConsoleData Data
        {
            protected get
            { return _data; }
            set
            { _data = value; }
        }

        /// <summary>
        /// Is console active and should log errors.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }
        #endregion
    }
}
