// Stands in for Xamarin.Essentials.Launcher, PhoneDialer and Map: the device "opens" what it is given by printing one line.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine($"[launcher] {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// A null or blank number is just printed here, while Xamarin.Essentials throws
        /// ArgumentNullException for it.
        /// </summary>
        public static void Open(string number)
        {
            Console.Out.WriteLine($"[dialer] {number}");
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "[map] {0} {1},{2}", options.Name, location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }
}
