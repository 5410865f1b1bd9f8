/*
 * Converts Unix timestamps, in seconds since 1970-01-01 UTC, into UTC DateTime values.
 */
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using System;

namespace ZalsaRo.Helpers
{
    /// <summary>
    ///  utilities class - carries handy utility functions
    /// </summary>
    public sealed class Utils
    {
        public static DateTime FromUnixTime(string unixTime)
        {
            // long.Parse throws on empty, non-numeric or out-of-range text.
            return FromUnixTime(long.Parse(unixTime));
        }

        public static DateTime FromUnixTime(long unixTime)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // For example, 86400 seconds gives 1970-01-02 00:00 UTC.
            return epoch.AddSeconds(unixTime);
        }
    }
}
