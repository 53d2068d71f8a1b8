// Part of the weather stand-in (stubs/WeatherService): the places of its data file places.json,
// which the geolocator stand-in's geocoder reads too, and the place nearest a position.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace WeatherService
{
    public class Place
    {
        public string Name { get; set; }
        public string Country { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        /// <summary>Only the weather station's place has these measurements.</summary>
        public Dictionary<string, string> Station { get; set; }
        public Dictionary<string, string> Current { get; set; }
        public double[] Rain { get; set; }
        public List<Dictionary<string, string>> Days { get; set; }

        public static List<Place> Load()
        {
            var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "places.json"));
            return JsonSerializer.Deserialize<List<Place>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        public static Place Nearest(double latitude, double longitude)
        {
            // A degree of longitude shrinks with the cosine of the latitude.
            var shrink = Math.Cos(latitude * Math.PI / 180);
            return Load().OrderBy(p => Math.Pow(p.Lat - latitude, 2) + Math.Pow((p.Lon - longitude) * shrink, 2)).First();
        }
    }
}
