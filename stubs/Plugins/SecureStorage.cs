// Stand-in for Xamarin.Essentials' SecureStorage: the phone's keystore, here a store in memory
// that is kept apart from the app's properties.
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Null value stored; Xamarin.Essentials throws ArgumentNullException.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }

        public static Task<string> GetAsync(string key) => Task.FromResult(values.TryGetValue(key, out var value) ? value : null);

        public static bool Remove(string key) => values.TryRemove(key, out _);
    }
}
