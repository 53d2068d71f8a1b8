/*
 * Weather page that, each time it comes into view, shows the place name and then fills a summary
 * label with the current weather and a grid with one row per forecast day. FetchData hands each
 * result to a callback as a string dictionary keyed by field name: ShowCurrentWeather for the
 * current weather and ShowForecast for the forecast. Units adds the unit suffixes, and
 * TempcolorList colours each day's maximum temperature. The three lookups are awaited one after
 * another, so the summary is filled before the grid.
 */
using ZallaLix.App.Classes;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Forecast : ContentPage
    {
        private readonly FetchData fetchData = new FetchData();
        private readonly Units units = new Units();
        private readonly TempcolorList tempcolorList = new TempcolorList();

        public Forecast()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs on every appearance, so coming back to the page fetches again and rebuilds
        /// both displays.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The location fetches read the stored latitude and longitude, so the place is stored first.
            ForecastLocation.Text = await GeoLocation.GpsLocation();
            await fetchData.CurrentWeatherXml(ShowCurrentWeather);
            await fetchData.ForecastWeatherXml(ShowForecast);
        }

        private void ShowCurrentWeather(Dictionary<string, string> current)
        {
            // Every key read here must be in the dictionary, or the indexer throws
            // KeyNotFoundException.
            CurrentWeather.Text = current["c_symbol_desc"] + ", " + current["c_temp"] + units.TempUnit() + " (gevoel " + current["c_windchill"] + units.TempUnit() + "), "
                + current["c_precipitation"] + units.PrecipUnit() + ", " + current["c_pressure"] + units.PressureUnit() + ", "
                + current["c_windspeed"] + units.WindUnit() + " " + current["c_winddir"];
        }

        private void ShowForecast(Dictionary<string, string> forecast)
        {
            // Both the children and the row definitions are cleared so that a repeat appearance
            // does not add rows below the old ones. The loop stops at the first missing dateN, so
            // days must be numbered from 0 with no gaps.
            ForecastGrid.Children.Clear();
            ForecastGrid.RowDefinitions.Clear();
            // One row for each day that the response holds; dateN is already the short day name.
            for (var i = 0; forecast.ContainsKey("date" + i); i++)
            {
                ForecastGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var maxTemp = ContentLabel(forecast["max_temp" + i] + units.TempUnit());
                // The invariant culture makes a dot the decimal mark whatever the device language.
                // Math.Round rounds halves to even by default, so "12.5" gives 12 and "13.5" gives
                // 14.
                maxTemp.TextColor = tempcolorList.GetTempColor((int)Math.Round(double.Parse(forecast["max_temp" + i], CultureInfo.InvariantCulture)));
                ForecastGrid.Children.Add(ContentLabel(forecast["date" + i]), 0, i);
                ForecastGrid.Children.Add(ContentLabel(forecast["symbol_desc" + i]), 1, i);
                ForecastGrid.Children.Add(ContentLabel(forecast["min_temp" + i] + units.TempUnit()), 2, i);
                ForecastGrid.Children.Add(maxTemp, 3, i);
                ForecastGrid.Children.Add(ContentLabel(forecast["precipitation" + i] + units.PrecipUnit()), 4, i);
                ForecastGrid.Children.Add(ContentLabel(forecast["wind_speed" + i] + units.WindUnit() + " " + forecast["wind_dir" + i]), 5, i);
            }
        }

        private static Label ContentLabel(string text)
        {
            // The Content style is looked up in the app's resources on each call, and a missing
            // key throws.
            return new Label { Text = text, Style = (Style)Application.Current.Resources["Content"] };
        }
    }
}
