// Stands in for Xamarin.Forms.Maps Position, Distance and MapSpan: a point, a length in metres and a region around a centre.
namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            // Values are kept as given; Xamarin.Forms.Maps clamps latitude to ±90 and longitude to
            // ±180.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }
    }

    public class MapSpan
    {
        public MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, radius);
        }
    }
}
