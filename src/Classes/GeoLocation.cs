using System;
using System.Linq;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using System.Net.Http;
using System.Xml;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Globalization;

namespace ZallaLix.App.Classes
{
    public static class GeoLocation
    {
        /// <summary>
        /// Shared between GpsLocation and GeocodeLocation; GeocodeLocation relies on GpsLocation
        /// having set it first.
        /// </summary>
        private static Position currPosition;

        public static async Task AskPermission(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            // The request's outcome is not checked; a refusal surfaces later as a failing location
            // call, which falls back to the stored place.
            if (status != PermissionStatus.Granted)
            {
                // ignore returned result
                await CrossPermissions.Current.RequestPermissionsAsync(permission);
            }
        }

        public static bool IsLocationAvailable()
        {
            if (!CrossGeolocator.IsSupported)
            {
                return false;
            }
            else
            {
                return (CrossGeolocator.Current.IsGeolocationAvailable);
            }
        }

        public static bool GpsUserToggled()
        {
            // Treats an unset switch as off, so the device location is used only after the user
            // has turned it on.
            if (!Application.Current.Properties.ContainsKey("locationSwitch"))
            {
                return false;
            }
            else
            {
                return (bool)Application.Current.Properties["locationSwitch"];
            }
        }

        public static async Task<string> GpsLocation()
        {
            // location can be toggled on settings page
            string retVal = null;
            try
            {
                await AskPermission(Permission.Location);
                if (IsLocationAvailable() && GpsUserToggled())
                {
                    // if last known position is stored try that one, otherwise get current position
                    currPosition = await CrossGeolocator.Current.GetLastKnownLocationAsync();
                    // The last known position can be null, e.g. right after boot, so a fresh fix
                    // is requested then.
                    if (currPosition == null)
                    {
                        currPosition = await CrossGeolocator.Current.GetPositionAsync();
                    }
                    // GeocodeLocation handles its own failures and returns the stored place
                    // instead of throwing.
                    retVal = await GeocodeLocation();
                }
                else
                {
                    retVal = GetStoredLocation();
                }
            }
            catch
            {
                // if any of the previous steps failed (besides GeocodeLocation()), getting the stored location is a fallback option.
                retVal = GetStoredLocation();
            }
            return retVal;
        }

        // parse lat & long to more accurate reference usin the cloud
        public static async Task<string> GeocodeLocation()
        {
            try
            {
                // With no address found, FirstOrDefault gives null and the next line throws, as it
                // does for an address with no locality (a rural spot), falling back to the stored
                // place without saving the new position.
                Plugin.Geolocator.Abstractions.Address geocodeResult = (await CrossGeolocator.Current.GetAddressesForPositionAsync(currPosition)).FirstOrDefault();
                Application.Current.Properties["place"] = geocodeResult.Locality ?? throw new InvalidOperationException("The address has no locality.");
                Application.Current.Properties["country"] = geocodeResult.CountryCode;
                // Coordinates are stored only after both address fields, so a failure leaves the
                // earlier coordinates untouched.
                Application.Current.Properties["latitude"] = currPosition.Latitude;
                Application.Current.Properties["longitude"] = currPosition.Longitude;

                return geocodeResult.Locality + ", " + geocodeResult.CountryCode;
            }
            catch
            {
                return GetStoredLocation();
            }
        }

        // get stored location. If none stored, return Amsterdam
        public static string GetStoredLocation()
        {
            // Only "place" is checked; "country", "latitude" and "longitude" are always written
            // together with it.
            if (Application.Current.Properties.ContainsKey("place"))
            {
                return Application.Current.Properties["place"].ToString() + ", " + Application.Current.Properties["country"].ToString();
            }
            else
            {
                // last result stored in app state
                Application.Current.Properties["place"] = "Amsterdam";
                Application.Current.Properties["country"] = "NL";
                // Stored as doubles because the fetch methods cast these properties to double.
                Application.Current.Properties["latitude"] = 52.37;
                Application.Current.Properties["longitude"] = 4.89;
                return "Amsterdam, NL";
            }
        }

        // parse manually entered city location to lat and long to enrich search
        public static async Task<bool> ManualLocation(string input)
        {
            //fetch correct address details using OpenWeatherMap and parse search to an
            //API viable format
            try
            {
                var httpClient = new HttpClient();
                // The input is escaped so spaces or ampersands in a city name cannot break the
                // query; null is sent as an empty query.
                var RequestUri = new Uri("https://api.openweathermap.org/data/2.5/find?q=" + Uri.EscapeDataString(input ?? string.Empty) + "&type=accurate&mode=xml&" + "appid=YOUR_OPENWEATHERMAP_APPID&t=" + DateTime.Now.ToString());

                string result = await httpClient.GetStringAsync(RequestUri);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);
                string[] xmlTags = { "city", "country", "coord"};

                // assuming first result corresponds to the most 'obvious' city to the user
                Application.Current.Properties["place"] = xmlDoc.GetElementsByTagName(xmlTags[0]).Item(0).Attributes[1].InnerText;
                Application.Current.Properties["country"] = xmlDoc.GetElementsByTagName(xmlTags[1]).Item(0).InnerText;
                // Latitude is read from the second attribute and longitude from the first,
                // matching the response's attribute order.
                Application.Current.Properties["latitude"] = double.Parse(xmlDoc.GetElementsByTagName(xmlTags[2]).Item(0).Attributes[1].InnerText, CultureInfo.InvariantCulture);
                Application.Current.Properties["longitude"] = double.Parse(xmlDoc.GetElementsByTagName(xmlTags[2]).Item(0).Attributes[0].InnerText, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // False means nothing may have been stored, or only some of the place fields, if
                // parsing stopped partway.
                return false;
            }
        }
    }
}
