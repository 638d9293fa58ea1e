// Stand-in for UnityToolbag's StandardPaths: the folder for recorded GIFs, under
// Application.persistentDataPath, made when asked for.
using System.IO;
using UnityEngine;

namespace UnityToolbag
{
    public static class StandardPaths
    {
        public static string gifsDataDirectory
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "Gifs");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
