using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AndroidHost;
using Rg.Plugins.Popup.Services;
using WeatherService;
using Xamarin.Forms;
using Xunit;
using ZallaLix.App.Classes;
using ZallaLix.App.Pages;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZallaLix.App.Tests
{
    /// <summary>Each job as a user does it: the app started through MainActivity, worked through the host's commands.</summary>
    public class JobTests
    {
        /// <summary>
        /// Place.Load reads places.json from AppContext.BaseDirectory, so the file must sit next to
        /// the test assembly.
        /// </summary>
        private static readonly List<Place> Places = Place.Load();

        /// <summary>
        /// Single throws when the name is missing or appears twice, so every name used here must be
        /// unique in places.json.
        /// </summary>
        private static Place Named(string name) => Places.Single(p => p.Name == name);

        /// <summary>
        /// Rounds the Celsius text to a whole degree before looking up the colour; Math.Round
        /// rounds halves to even, so "12.6" gives 13, "12.5" gives 12 and "13.5" gives 14.
        /// </summary>
        private static string TempColor(string celsius) => new TempcolorList().GetTempColor((int)Math.Round(double.Parse(celsius, CultureInfo.InvariantCulture))).ToHex();

        /// <summary>
        /// Settings is reached from the Radar tab, and the host is returned so that the test goes
        /// on from there.
        /// </summary>
        private static Host OpenSettings()
        {
            var host = new Host();
            host.Do("tab Radar");
            host.Do("tap Instellingen");
            return host;
        }

        [Fact]
        public void StartShowsTheTabsUnderTheSeasonsToolbar()
        {
            var host = new Host();

            var main = Assert.IsType<MainPage>(host.Navigation.CurrentPage);
            Assert.Equal(new[] { "Overzicht", "Radar", "Verwachting" }, main.Children.Select(tab => tab.Title));
            var month = DateTime.Now.Month;
            // March to May gives spring, June to August summer, and September to November fall;
            // for example, month 12 fails all three ranges and falls through to winter.
            var season = month >= 3 && month < 6 ? "spring" : month >= 6 && month < 9 ? "summer" : month >= 9 && month < 12 ? "fall" : "winter";
            Assert.Equal("bar_background_" + season, host.ToolbarBackground);
        }

        [Fact]
        public void OverviewShowsTheStationAndTheRainOfTheStoredPlace()
        {
            var screen = new Host().Screen();

            var station = Places.Single(p => p.Station != null).Station;
            Assert.Contains($"label CurrentTemperature \"{station["outsideTemp"]}°C\" colour {TempColor(station["outsideTemp"])}", screen);
            Assert.Contains($"label CurrentWindchill \"{station["windchill"]}°C\"", screen);
            Assert.Contains($"label CurrentPrecipitation \"{station["dailyRain"]} mm\"", screen);
            Assert.Contains($"label CurrentPressure \"{station["pressure"]} hPa\"", screen);
            Assert.Contains($"label CurrentWind \"{station["windSpeed"]} km/h {station["windDirection"]}\"", screen);
            Assert.Contains($"label CurrentUv \"UV {station["uv"]}\"", screen);
            Assert.Contains($"label ShortForecast \"{station["short_forecast"]}\"", screen);
            Assert.Contains($"label WarningHeader \"Code {station["nl_code"]}\"", screen);
            // The yellow colour and the height of 40 are fixed here rather than derived, so the
            // station's nl_code in places.json must be one that the app draws this way.
            Assert.Contains($"box WarningBoxColor height 40 colour {Color.Yellow.ToHex()}", screen);
            Assert.Contains($"label WarningContent \"{station["nl_text"]}\"", screen);
            Assert.DoesNotContain("loading", screen);
            var rain = Named("Amsterdam").Rain;
            // Bar i+1 is expected at rain[i] × 12.5, so 2 mm gives height 25. The trailing space
            // stops "height 2" from matching 25. Rain needs at least 12 values, or indexing
            // throws.
            for (var i = 0; i < 12; i++)
                Assert.Contains($"box RainBar{i + 1} height {rain[i] * 12.5} ", screen);
            Assert.DoesNotContain("NoPrecipExpected", screen);
        }

        [Fact]
        public void OverviewOfADryPlaceSaysNoRainIsExpected()
        {
            var host = OpenSettings();
            // Typing a known name stores it, as the manual-place test shows for Utrecht. The
            // all-zero bars below require Maastricht's Rain values in places.json to be zero.
            host.Do("type LocationEntry Maastricht");

            var screen = host.Do("tap Home");

            Assert.Contains("label NoPrecipExpected \"Geen neerslag verwacht\"", screen);
            for (var i = 1; i <= 12; i++)
                Assert.Contains($"box RainBar{i} height 0 ", screen);
        }

        [Fact]
        public void ForecastShowsTheStoredPlaceNowAndItsFiveDays()
        {
            var host = new Host();

            var screen = host.Do("tab Verwachting");

            var amsterdam = Named("Amsterdam");
            var now = amsterdam.Current;
            Assert.Contains("label ForecastLocation \"Amsterdam, NL\"", screen);
            Assert.Contains($"label CurrentWeather \"{now["c_symbol_desc"]}, {now["c_temp"]}°C (gevoel {now["c_windchill"]}°C), {now["c_precipitation"]} mm, "
                + $"{now["c_pressure"]} hPa, {now["c_windspeed"]} km/h {now["c_winddir"]}\"", screen);
            var days = amsterdam.Days.SelectMany((day, i) => new[]
            {
                DateTime.Today.AddDays(i).ToString("ddd"), day["symbol_desc"], day["min_temp"] + "°C", day["max_temp"] + "°C",
                day["precipitation"] + " mm", day["wind_speed"] + " km/h " + day["wind_dir"]
            });
            var grid = ((Forecast)host.Shown).FindByName<Grid>("ForecastGrid");
            // The whole sequence is compared, so the grid must hold exactly six labels for each
            // day and nothing else.
            Assert.Equal(days, grid.Children.Cast<Label>().Select(label => label.Text));
            // Child 3 is the first day's fourth label, its maximum temperature, so its colour must
            // follow that rounded maximum.
            Assert.Equal(TempColor(amsterdam.Days[0]["max_temp"]), ((Label)grid.Children[3]).TextColor.ToHex());
        }

        [Fact]
        public void SettingsStoresAManualPlaceOnlyWhenTheCitySearchKnowsIt()
        {
            var host = OpenSettings();

            var screen = host.Do("type LocationEntry Atlantis");
            Assert.DoesNotContain("ManualLocValidImg", screen);
            Assert.Equal("Amsterdam, NL", GeoLocation.GetStoredLocation());

            screen = host.Do("type LocationEntry Utrecht");
            Assert.Contains("image ManualLocValidImg valid_icon.png", screen);
            var utrecht = Named("Utrecht");
            Assert.Equal("Utrecht, NL", GeoLocation.GetStoredLocation());
            Assert.Equal(utrecht.Lat, Application.Current.Properties["latitude"]);
            Assert.Equal(utrecht.Lon, Application.Current.Properties["longitude"]);
            // An unknown name after a known one removes the valid mark again, yet the forecast
            // below still shows Utrecht.
            Assert.DoesNotContain("ManualLocValidImg", host.Do("type LocationEntry Atlantis"));

            host.Do("back");
            screen = host.Do("tab Verwachting");
            Assert.Contains($"label CurrentWeather \"{utrecht.Current["c_symbol_desc"]}, {utrecht.Current["c_temp"]}°C", screen);
        }

        [Fact]
        public void SettingsGpsNamesTheNearestPlaceOrFallsBackToTheStoredOne()
        {
            var host = OpenSettings();
            var screen = host.Do("toggle LocationSwitch");
            Assert.Contains("entry LocationEntry \"Amsterdam, NL\" disabled", screen);
            Assert.True(GeoLocation.GpsUserToggled());

            // Without a position the GPS tap is expected to leave the stored Amsterdam in place.
            Environment.SetEnvironmentVariable("GPS_POSITION", null);
            Assert.Contains("entry LocationEntry \"Amsterdam, NL\" disabled", host.Do("tap GpsIcon"));

            // This position lies nearest to Maastricht among the places.
            Environment.SetEnvironmentVariable("GPS_POSITION", "50.9,5.7");
            try
            {
                Assert.Contains("entry LocationEntry \"Maastricht, NL\" disabled", host.Do("tap GpsIcon"));
                Assert.Equal(50.9, Application.Current.Properties["latitude"]);

                // This second position is still expected to show Maastricht, the place stored by
                // the previous tap.
                Environment.SetEnvironmentVariable("GPS_POSITION", "51.5,6.5");
                Assert.Contains("entry LocationEntry \"Maastricht, NL\" disabled", host.Do("tap GpsIcon"));
                Assert.Equal("Maastricht, NL", GeoLocation.GetStoredLocation());
            }
            finally
            {
                // The variable is cleared even when an assert fails, because it is process-wide
                // and would leak into later tests.
                Environment.SetEnvironmentVariable("GPS_POSITION", null);
            }

            // Switching GPS off again must make the entry editable.
            Assert.DoesNotContain(" disabled", host.Do("toggle LocationSwitch"));
        }

        [Fact]
        public void RadarLayersFromThePopupChangeTheMapOnRefresh()
        {
            var host = new Host();
            host.Do("tab Radar");

            Assert.StartsWith("popup", host.Do("tap RadarLayerIcon"));
            host.Do("toggle RadarPrecipType");
            host.Do("tap Sluiten");
            var screen = host.Do("tap Ververs");

            // After Sluiten the popup stack must be empty. The map URL must carry the toggled
            // preciptype=true with lightning=false; whatever follows t= is not checked.
            Assert.Empty(PopupNavigation.PopupStack);
            Assert.Contains("webview EmbeddedRadarMap https://www.rain-radar.example/pages/radar_map.html?preciptype=true&lightning=false&t=", screen);
        }

        [Fact]
        public void ToolbarOpensTheTemperatureMapAndThePaymentPage()
        {
            var host = new Host();

            var screen = host.Do("tap Kaarten");
            Assert.Contains("tabs: [Temperatuur]", screen);
            // Whatever follows r= is not checked.
            Assert.Contains("image TempMap https://data.weathermaps.example/maps/curr_temp_symbols.png?r=", screen);

            host.Do("back");
            screen = host.Do("tap Kopje koffie");
            Assert.Contains("page: Kopje koffie", screen);
            Assert.Contains("webview EmbeddedPaymentPage https://pay.rain-radar.example", screen);
        }
    }
}
