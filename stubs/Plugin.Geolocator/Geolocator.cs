// Stand-in for the Xam.Plugin.Geolocator plug-in: the device's GPS, whose fix is the setting
// GPS_POSITION="lat,lon" (unset: no fix), and its geocoder, which names the nearest place of the
// weather stand-in's places, or no locality for a rural spot more than about 10 km from each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using WeatherService;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class Address
    {
        public string Locality { get; set; }
        public string CountryCode { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        /// <summary>
        /// Always true in this stub, whereas the plug-in reports whether the device has a location
        /// provider it can use.
        /// </summary>
        public bool IsGeolocationAvailable => true;

        public Task<Position> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Fix());
        }

        public Task<Position> GetPositionAsync()
        {
            return Task.FromResult(Fix() ?? throw new InvalidOperationException("no GPS fix: GPS_POSITION is not set"));
        }

        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position)
        {
            var place = Place.Nearest(position.Latitude, position.Longitude);
            var rural = Math.Abs(place.Lat - position.Latitude) > 0.1 || Math.Abs(place.Lon - position.Longitude) > 0.15;
            return Task.FromResult<IEnumerable<Address>>(new[] { new Address { Locality = rural ? null : place.Name, CountryCode = place.Country } });
        }

        private static Position Fix()
        {
            var setting = Environment.GetEnvironmentVariable("GPS_POSITION");
            if (string.IsNullOrEmpty(setting))
                return null;
            var parts = setting.Split(',');
            return new Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
