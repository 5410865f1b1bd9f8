// Stand-in for System.Device.Location (the .NET Framework's, not served for .NET Standard): GeoCoordinate
// with the great-circle distance between two points in metres.
namespace System.Device.Location
{
    public sealed class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }

        public double GetDistanceTo(GeoCoordinate other)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(other.Latitude - Latitude) / 2), 2)
                + Math.Cos(Rad(Latitude)) * Math.Cos(Rad(other.Latitude)) * Math.Pow(Math.Sin(Rad(other.Longitude - Longitude) / 2), 2);
            return 6376500 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
