/*
 * Opens the Facebook feed dialog in the system browser with a post filled in from the given link,
 * name, caption, description, picture and redirect address. The two overloads build the same query
 * string and differ only in where the app id comes from.
 */
using UnityEngine;

namespace RG.Lanterix.Socials
{
    public class Facebook
    {
        private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
        private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";

        private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
        private const string TWEET_LANGUAGE = "en";

        /// <summary>
        /// Uses the class constant as the app id, and URL-escapes every other value before
        /// appending it.
        /// </summary>
        public static void Share(string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter)
        {
            Application.OpenURL(FACEBOOK_URL + 
                "?app_id=" + FACEBOOK_APP_ID + 
                "&link=" + WWW.EscapeURL(linkParameter) +
                "&name=" + WWW.EscapeURL(nameParameter) + 
                "&caption=" + WWW.EscapeURL(captionParameter) +
                "&description=" + WWW.EscapeURL(descriptionParameter) +
                "&picture=" + WWW.EscapeURL(pictureParameter) +
                "&redirect_uri=" + WWW.EscapeURL(redirectParameter)
                );
        }

        /// <summary>
        /// Takes the app id from the caller and appends it unescaped, unlike the other values.
        /// </summary>
        public static void Share(string appIdParameter, string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter)
        {
            Application.OpenURL(FACEBOOK_URL +
                "?app_id=" + appIdParameter +
                "&link=" + WWW.EscapeURL(linkParameter) +
                "&name=" + WWW.EscapeURL(nameParameter) +
                "&caption=" + WWW.EscapeURL(captionParameter) +
                "&description=" + WWW.EscapeURL(descriptionParameter) +
                "&picture=" + WWW.EscapeURL(pictureParameter) +
                "&redirect_uri=" + WWW.EscapeURL(redirectParameter)
                );
        }
    }
}
