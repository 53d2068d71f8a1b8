/*
 * Fetches weather data over HTTP and passes the parsed results to callbacks supplied by the
 * caller. Each method builds a request URI with the current local time appended and awaits the
 * response text. It then either reads element text by tag name from XML into a string dictionary,
 * or turns a bracketed list of numbers into scaled doubles. The location-based requests read
 * "latitude" and "longitude" doubles from Application.Current.Properties, so those must be stored
 * first. Any exception is swallowed and the callback is then not invoked, so a caller gets either
 * a complete result or nothing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Xml;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Security;
using System.Globalization;

namespace ZallaLix.App.Classes
{
    public class FetchData
    {
        public FetchData()
        {
        }

        // Default weather data
        public async Task FetchDefaultXml(Action<Dictionary<string, string>> callback)
        {
            Dictionary<string, string> defaultXmlParameters = new Dictionary<string, string>();
            try
            {
				var httpClient = new HttpClient();
                // Appending the current time makes the query string differ between calls.
                var RequestUri = new Uri("https://data.weatherservice.example/default.xml?t=" + DateTime.Now.ToString());
                string result = await httpClient.GetStringAsync(RequestUri);
                XmlDocument xmlDoc = new XmlDocument();
                // Clearing the resolver stops the parser from fetching external DTDs or entities
                // referenced by the response.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);
                string[] XmlTags = { "short_forecast", "nl_code", "nl_text", "outsideTemp", "outsideTempF", "windchill", 
                    "windchillF", "dailyRain", "pressure", "windSpeed", "windDirection", "uv" };
                foreach (string Tag in XmlTags)
                {
                    XmlNodeList xnList = xmlDoc.GetElementsByTagName(Tag);
                    // Only the first element for each tag is read; a missing tag makes Item(0)
                    // return null, the InnerText access throws, and the callback is skipped.
                    defaultXmlParameters[Tag] = xnList.Item(0).InnerText;
                }
                callback.Invoke(defaultXmlParameters);
            }
            catch {}
        }

        public async Task PrecipitationForecastXml(Action<List<double>> callback)
        {
            List<double> buienradarIntensityPieces = new List<double> { };
            try
            {
                var httpClient = new HttpClient();
                // The casts throw if either property is missing or not a double, and the catch
                // absorbs that; InvariantCulture keeps a dot as the decimal separator, so
                // "52.37,4.89" stays unambiguous in the query.
                var RequestUri = new Uri("https://api.weatherservice.example/precip_forecast_api.php?location=" + ((double)Application.Current.Properties["latitude"]).ToString(CultureInfo.InvariantCulture) + "," +
                    ((double)Application.Current.Properties["longitude"]).ToString(CultureInfo.InvariantCulture) + 
					"&r=" + DateTime.Now.ToString());

                string result = await httpClient.GetStringAsync(RequestUri);

                // An empty response skips the callback entirely rather than passing an empty list.
                if (!String.IsNullOrEmpty(result))
                {
                    // Brackets are stripped and the text is split on commas, so "[0,2]" gives "0"
                    // and "2", which become 0 and 25 after scaling; any non-numeric piece throws
                    // and drops the whole list.
                    foreach (string piece in result.Replace("[", "").Replace("]", "").Split(','))
                    {
                        buienradarIntensityPieces.Add(double.Parse(piece, CultureInfo.InvariantCulture) * 12.5);  //12.5 = 1mm/3.2min
                    }
                    callback.Invoke(buienradarIntensityPieces);
                }
            }
            catch { }
        }
        
        public async Task CurrentWeatherXml(Action<Dictionary<string, string>> callback)
        {
            // baro-api call for current weather data
            Dictionary<string, string> currXmlParameters = new Dictionary<string, string> { };
            try
            {
				var httpClient = new HttpClient();
				var RequestUri = new Uri("https://api.weatherservice.example/weather_provider_api?location=" + ((double)Application.Current.Properties["latitude"]).ToString(CultureInfo.InvariantCulture) + "," +
                    ((double)Application.Current.Properties["longitude"]).ToString(CultureInfo.InvariantCulture) + "&r=" + DateTime.Now.ToString());
                string result = await httpClient.GetStringAsync(RequestUri);

                //parse result and extract variables per XML node tag name
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);
                string[] XmlTags = {"c_temp", "c_windchill", "c_symbol_desc", "c_precipitation", "c_pressure", "c_windspeed", "c_winddir"};
                foreach (string Tag in XmlTags)
                {
                    XmlNodeList xnList = xmlDoc.GetElementsByTagName(Tag);
                    // Keys are the tag names themselves, so callers look up values such as
                    // "c_temp".
                    currXmlParameters[Tag] = xnList.Item(0).InnerText;
                }
                callback.Invoke(currXmlParameters);
            }
            catch { }
        }

        public async Task ForecastWeatherXml(Action<Dictionary<string, string>> callback)
        {
            // baro-api call for forecast weather data
            Dictionary<string, string> forecastXmlParameters = new Dictionary<string, string> { };
            try
            {
				var httpClient = new HttpClient();
				var RequestUri = new Uri("https://api.weatherservice.example/weather_provider_api?location=" + ((double)Application.Current.Properties["latitude"]).ToString(CultureInfo.InvariantCulture) + "," +
                    ((double)Application.Current.Properties["longitude"]).ToString(CultureInfo.InvariantCulture) + "&r=" + DateTime.Now.ToString());
                string result = await httpClient.GetStringAsync(RequestUri);

                // parse result and extract variables per XML node tag name
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);
                string[] XmlTags = {"date", "symbol_desc", "min_temp", "max_temp", "morn_temp", "day_temp", "eve_temp", "night_temp", "precipitation", 
                    "wind_speed", "wind_dir" };
                foreach (string Tag in XmlTags)
                {
                    XmlNodeList xnList = xmlDoc.GetElementsByTagName(Tag);
                    // nested forloop due to multiple XmlTags (each tag has 5 results). Result keys  are formatted with index (ex. "date0")
                    for (int i = 0; i < xnList.Count; i++)
                    {
                        // The number of indexed keys per tag follows how many elements the
                        // response holds; a tag absent from the response adds no keys and raises
                        // no error.
                        forecastXmlParameters[Tag + i.ToString()] = xnList.Item(i).InnerText;
                    }
                }
                // Copying the keys first lets the loop overwrite dictionary values without
                // iterating the live key collection.
                List<String> xmlKeys = new List<String>(forecastXmlParameters.Keys);
                foreach (string element in xmlKeys)
                {
                    // parse value of element to a string format desired for the GUI and save it in correct index in dictionary
                    if (element.Contains("date"))
                    {
                        string XmlFormat = "yyyy-MM-dd";
                        // Each indexed "dateN" value must match yyyy-MM-dd exactly, otherwise
                        // ParseExact throws and no result is delivered; the value is then replaced
                        // by the abbreviated day name in the current culture, such as "Mon" under
                        // English.
                        DateTime dateResult = DateTime.ParseExact(forecastXmlParameters[element], XmlFormat, CultureInfo.CurrentCulture.DateTimeFormat);
                        forecastXmlParameters[element] = dateResult.ToString("ddd");
                    }
                }
                callback.Invoke(forecastXmlParameters);
            }
            catch { }
        }
    }
}
