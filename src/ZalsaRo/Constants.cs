/*
 * Holds the app's colours, fixed keys and the web addresses it calls, each built on a host that a
 * setting can replace. The address properties are computed on every read, so a change to the
 * setting takes effect at the next call.
 */
using System;
using Xamarin.Forms;

namespace ZalsaRo
{
    public static class Constants
    {
        public static readonly Color LORRATIXBlue = Color.FromHex("#002D62");
        public static readonly Color LORRATIXYellow = Color.FromHex("#FFC72C");

        // the setting ZALSARO_SERVER, when set, replaces the agency API, YouTube and Flickr hosts with its address
        public static string ApiBase => Host("https://api.agency.example/");
        public static string YoutubeBase => Host("https://www.googleapis.com/");
        public static string FlickrBase => Host("https://api.flickr.com/");

        /// <summary>
        /// Callers fill the {0} placeholder in these addresses; UploadURL has no placeholder.
        /// </summary>
        public static string SignInURL => ApiBase + "Token{0}";
        public static string RegisterURL => ApiBase + "api/Account/Register{0}";
        public static string AlertsURL => ApiBase + "api/Alerts/{0}";
        public static string LeadersURL => ApiBase + "api/Leaders/{0}";
        public static string StoriesURL => ApiBase + "api/Stories/{0}";
        public static string TokenURL => ApiBase + "api/DeviceTokens/{0}";
        public static string UploadURL => ApiBase + "api/Upload";

        public const string YoutubeId = "UCexampleagency";
        public const string YoutubeApiKey = "youtube-api-key";
        public const string FlickrApiKey = "flickr-api-key";
        public const string FlickrUser = "exampleagency";

        public const string AlertsKey = "Alerts";
        public const string AllowNotificationsKey = "AllowNotifications";
        public const string NotificationsListKey = "NotificationsList";

        private static string Host(string realHost)
        {
            string server = Environment.GetEnvironmentVariable("ZALSARO_SERVER");
            // Trailing slashes are trimmed and exactly one is added, so "x" and "x//" both give
            // "x/". An empty setting counts as unset.
            return string.IsNullOrEmpty(server) ? realHost : server.TrimEnd('/') + "/";
        }
    }
}
