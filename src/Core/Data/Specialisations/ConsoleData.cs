using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The console's log: one line an entry, tagged with its level; Save writes it to a file under
    /// Application.persistentDataPath.
    /// </summary>
    public class ConsoleData : DataObject
    {
        #region Fields
        [SerializeField]
        private string _fileName = "console.log";
        private List<string> _entries = new List<string>();
        #endregion

        public void LogInfo(string msg, string format, Object context, params object[] args)
        {
            AddEntry("Info", msg, format, context, args);
        }

        public void LogWarning(string msg, string format, Object context, params object[] args)
        {
            AddEntry("Warning", msg, format, context, args);
        }

        public void LogError(string msg, string format, Object context, params object[] args)
        {
            AddEntry("Error", msg, format, context, args);
        }

        /// <summary>
        /// Overwrites the file with every entry logged since the last reset.
        /// </summary>
        public void Save()
        {
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, _fileName), _entries);
        }

        public override void ResetData()
        {
            _entries.Clear();
        }

        /// <summary>
        /// The entry is msg followed by the formatted text, if a format is given, and the context's name.
        /// </summary>
        private void AddEntry(string level, string msg, string format, Object context, object[] args)
        {
            string text = msg + (format == null ? string.Empty : string.Format(format, args));
            _entries.Add("[" + level + "] " + text + (context != null ? " (" + context.name + ")" : string.Empty));
        }
    }
}
