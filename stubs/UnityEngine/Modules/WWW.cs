// Stand-in for UnityEngine's WWW: only the URL escaping the game calls; no request is made.
namespace UnityEngine
{
    public static class WWW
    {
        /// <summary>Escapes a string for use in a URL (spaces become '+').</summary>
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
