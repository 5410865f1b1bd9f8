// Stand-in for Plugin.Geolocator: the device's position is the one the host sets.
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public sealed class Geolocator
    {
        public double DesiredAccuracy { get; set; }
        public Position Position { get; set; } = new Position();
        /// <summary>
        /// Ignores the timeout and DesiredAccuracy, which the real plugin applies.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds = -1) => Task.FromResult(Position);
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public sealed class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
