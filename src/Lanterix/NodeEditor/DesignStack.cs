/*
 * Static logger that writes design-stack lines to a text file under the persistent data path, in a
 * DesignStacks folder. Initialize closes any open writer and calls CreateDesignFile. That method
 * makes sure the folder exists, renames the previous Last_Design_Stack.txt after the timestamp on
 * its first line, then opens a fresh file headed by the current timestamp and a DAY 1 marker.
 * LogMessage writes through the shared writer and only reports an error while that writer is null,
 * so Initialize must run before messages are kept.
 */
using System.IO;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    public static class DesignStack
    {
        private const string EXTENSION = ".txt";
        private const string FILE_NAME = "Design_Stack";
        private const string LAST_FILE_PREFIX = "Last_";
        private const string DIRECTORY_NAME = "DesignStacks";
        /// <summary>
        /// The one writer that LogMessage uses; it is null until CreateDesignFile runs.
        /// </summary>
        private static StreamWriter _currentDesignStackFile = null;

        // This opens the file in os default text editor, just to easily check the state of the design stack
        public static void OpenLastDesignStackInDefaultTextEditor()
        {
            string path = Path.Combine(Application.persistentDataPath, DIRECTORY_NAME);
            path = Path.Combine(path, LAST_FILE_PREFIX + FILE_NAME + EXTENSION);

            System.Diagnostics.Process.Start(path);
        }

        public static void Initialize()
        {
            // Closing first releases the file, so the rename and reopen below do not act on a file
            // this writer still holds.
            if (_currentDesignStackFile != null)
            {
                _currentDesignStackFile.Close();
                _currentDesignStackFile = null;
            }

            CreateDesignFile();
        }

        // Inits _cur.designStackFile and checks validity of folder and file.
        public static void CreateDesignFile()
        {
            string filePath = Path.Combine(Application.persistentDataPath, DIRECTORY_NAME);
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
                Debug.LogFormat("Creating directory at path: " + filePath);
            }

            string path = Path.Combine(filePath, LAST_FILE_PREFIX + FILE_NAME + EXTENSION);
            Debug.LogFormat("Initializing DesignStack at path: {0}", path);

            if (File.Exists(path))
            {
                using (var fs = new StreamReader(path))
                {
                    // The first line is the timestamp written when that file was created.
                    string modificationTime = fs.ReadLine();

                    fs.Close();

                    // If the first line reads T, the file becomes Design_Stack_T.txt. An empty
                    // file gives a null line and the name Design_Stack_.txt. File.Move throws if
                    // the new name already exists.
                    File.Move(path, path.Replace(LAST_FILE_PREFIX + FILE_NAME, FILE_NAME + "_" + modificationTime));
                }
            }

            _currentDesignStackFile = new StreamWriter(path, false);
            // The stamp uses only digits and dashes, so it stays valid in the file name a later
            // run builds from it.
            _currentDesignStackFile.WriteLine(System.DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss"));

            LogMessage(string.Format("\n\n-----\nDAY {0}\n", 1));

            // From here on, each WriteLine is flushed at once, so the file can be read while the
            // game runs.
            _currentDesignStackFile.AutoFlush = true;
        }

        /// <summary>
        /// When no writer is open, the message is dropped and an error is logged instead.
        /// </summary>
        public static void LogMessage(string message)
        {
            if (_currentDesignStackFile == null)
            {
                Debug.LogError("Something went wrong during creation of Design Stack file. Message won't be written to file.");
            }
            else
            {
                _currentDesignStackFile.WriteLine(message);
            }
        }
    }
}
