// Stand-in for Plugin.Share: records what the app shares as a line "share text ..." or "share link ..." on standard output.
using System;
using System.Threading.Tasks;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    /// <summary>
    /// Prints; Plugin.Share opens a share sheet.
    /// </summary>
    public sealed class ShareImplementation
    {
        public Task<bool> Share(string message, string title)
        {
            Console.WriteLine($"share text {title}: {message}");
            return Task.FromResult(true);
        }

        public Task<bool> ShareLink(string url, string message, string title)
        {
            Console.WriteLine($"share link {title}: {url}");
            return Task.FromResult(true);
        }
    }
}
