/*
 * Checks whether a string is an acceptable GUID name under the shared GuidManagerSettings.
 */
namespace RG.Core.GUID
{
    /// <summary>
    /// Helper static class with convenient methods to work with GUIDs.  
    /// </summary>
    public static class GuidManager
    {
        private const string CONFIRM_WINDOW_TITLE = "Force reassigning GUIDs?";
        private const string CONFIRM_WINDOW_TEXT = "Replacing GUIDs may result in unexpected behaviour in save system and some other systems. Are you sure you want to do that?";
        private const string CONFIRM_WINDOW_CONFIRM_BUTTON_NAME = "Yes";
        private const string CONFIRM_WINDOW_DECLINE_BUTTON_NAME = "No";

        public static bool VerifyGuidName(string guid)
        {
            // Null or empty is always rejected. Otherwise AllowAllCharacters accepts anything, and
            // the default pattern accepts only word characters and hyphens: "enemy_01" passes,
            // while "enemy 01" fails on the space.
            return !string.IsNullOrEmpty(guid) && (GuidManagerSettings.Settings.AllowAllCharacters || System.Text.RegularExpressions.Regex.IsMatch(guid, GuidManagerSettings.Settings.AllowedPattern));
        }
    }
}
