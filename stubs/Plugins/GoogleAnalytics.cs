// Stand-in for Plugin.GoogleAnalytics: records each view the app sends as a line "view <name>" on standard output.
using System;

namespace Plugin.GoogleAnalytics
{
    public sealed class GoogleAnalytics
    {
        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();
        public Tracker Tracker { get; } = new Tracker();
    }

    public sealed class Tracker
    {
        /// <summary>
        /// Prints; Plugin.GoogleAnalytics sends the view to Google Analytics.
        /// </summary>
        public void SendView(string screenName) => Console.WriteLine("view " + screenName);
    }
}
