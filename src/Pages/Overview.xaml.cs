/*
 * Builds the whole page in code: a current-weather grid, a twelve-bar precipitation chart, a short
 * forecast label and a warning box, with each control kept in a field. On every appearance it
 * awaits GeoLocation.GpsLocation and then asks FetchData for the default data and the
 * precipitation forecast. ShowDefaultXml and ShowPrecipitationForecast are passed as callbacks and
 * fill those fields. InitializeComponent therefore has to run first, because the callbacks write
 * to controls it creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZallaLix.App.Classes;
using ZallaLix.App.Elements;
using ZallaLix.App.Pages;
using ZallaLix.App.Pages.Parts.UwpOverview;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Overview : ContentPage
    {
        private const string RainBarFontFamily = "Segoe WP SemiLight";

        /// <summary>
        /// Keys must match the nl_code values delivered in the default data; any other code makes
        /// the lookup in ShowDefaultXml throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Color> WarningColors = new Dictionary<string, Color>
        {
            ["groen"] = Color.Green,
            ["geel"] = Color.Yellow,
            ["oranje"] = Color.Orange,
            ["rood"] = Color.Red
        };

        private readonly FetchData fetchData = new FetchData();
        private readonly Units units = new Units();
        private readonly TempcolorList tempcolorList = new TempcolorList();

        private string OverviewTitle;
        private Grid CurrWeatherGrid, PrecipitationForecastGrid, WarningsGrid;
        private ActivityIndicator LoadingIndicator;
        private Image TempIconImg, WindChillIconImg, PrecipitationIconImg, PressureIconImg, WindIconImg, CurrentWeatherImg;
        private Label CurrentTemperature, CurrentWindchill, CurrentPrecipitation, CurrentPressure, CurrentWind, CurrentUv;
        private Label NoPrecipExpected, ShortForecast, WarningHeader, WarningContent;
        private BoxView RainBar1, RainBar2, RainBar3, RainBar4, RainBar5, RainBar6, RainBar7, RainBar8, RainBar9, RainBar10, RainBar11, RainBar12;
        private Label RainBarTime1, RainBarTime2, RainBarTime3, RainBarTime4, RainBarTime5, RainBarTime6, RainBarTime7, RainBarTime8, RainBarTime9, RainBarTime10, RainBarTime11, RainBarTime12;
        private BoxView WarningBoxColor;

        public Overview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown, so the location and both fetches repeat whenever the
        /// user returns to it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The location fetches read the stored latitude and longitude, so the place is stored first.
            await GeoLocation.GpsLocation();
            await fetchData.FetchDefaultXml(ShowDefaultXml);
            // Awaited after the default fetch, so this request starts only once that one has
            // finished.
            await fetchData.PrecipitationForecastXml(ShowPrecipitationForecast);
        }

        private void ShowDefaultXml(Dictionary<string, string> defaultXml)
        {
            CurrentTemperature.Text = defaultXml["outsideTemp"] + units.TempUnit();
            // Parsed with the invariant culture, so a decimal point is expected; "12.6" rounds to
            // 13, and that integer picks the text colour.
            CurrentTemperature.TextColor = tempcolorList.GetTempColor((int)Math.Round(double.Parse(defaultXml["outsideTemp"], CultureInfo.InvariantCulture)));
            CurrentWindchill.Text = defaultXml["windchill"] + units.TempUnit();
            CurrentPrecipitation.Text = defaultXml["dailyRain"] + units.PrecipUnit();
            CurrentPressure.Text = defaultXml["pressure"] + units.PressureUnit();
            CurrentWind.Text = defaultXml["windSpeed"] + units.WindUnit() + " " + defaultXml["windDirection"];
            CurrentUv.Text = "UV " + defaultXml["uv"];
            ShortForecast.Text = defaultXml["short_forecast"];
            WarningHeader.Text = "Code " + defaultXml["nl_code"];
            WarningBoxColor.Color = WarningColors[defaultXml["nl_code"]];
            WarningContent.Text = defaultXml["nl_text"];
            // The spinner is hidden only here; the precipitation callback leaves it alone.
            LoadingIndicator.IsRunning = false;
            LoadingIndicator.IsVisible = false;
        }

        private void ShowPrecipitationForecast(List<double> intensities)
        {
            // Array order maps intensities[0] to the +5 bar in column 1 through intensities[11] to
            // the +60 bar in column 12. The list needs at least twelve values, and each value is
            // used directly as a bar height.
            var rainBars = new[] { RainBar1, RainBar2, RainBar3, RainBar4, RainBar5, RainBar6, RainBar7, RainBar8, RainBar9, RainBar10, RainBar11, RainBar12 };
            for (var i = 0; i < rainBars.Length; i++)
                rainBars[i].HeightRequest = intensities[i];
            // Only the first twelve values count: twelve zeros show the label, and a single 0.5
            // among them hides it.
            NoPrecipExpected.IsVisible = intensities.Take(rainBars.Length).All(intensity => intensity == 0);
        }

        /// <summary>
        /// Creates every control field the callbacks later write to. The outer padding is chosen
        /// per platform: top inset on iOS, side insets on Android, none elsewhere.
        /// </summary>
        private void InitializeComponent()
        {
            OverviewTitle = "Overzicht";

            BackgroundImage = "background_small_screens.jpg";
            Title = OverviewTitle;

            var contentStack = new StackLayout
            {
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0)
                    : Device.RuntimePlatform == Device.Android ? new Thickness(12, 0, 12, 0)
                    : new Thickness(0)
            };

            contentStack.Children.Add(CreateHeading("actueel"));

            // Current weather
            CurrWeatherGrid = new Grid
            {
                Margin = new Thickness(0, -12, 0, 12),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(160) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(60) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) }
                }
            };

            LoadingIndicator = new ActivityIndicator
            {
                Color = GetResource<Color>("ThemeColor"),
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center
            };
            AddToGrid(CurrWeatherGrid, LoadingIndicator, 0, 0, columnSpan: 3);

            TempIconImg = new Image { HorizontalOptions = LayoutOptions.Start, HeightRequest = 25, Source = "temp_icon1.png" };
            var tempIconStack = new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { TempIconImg } };
            AddToGrid(CurrWeatherGrid, tempIconStack, 0, 0);

            WindChillIconImg = new Image { HorizontalOptions = LayoutOptions.Start, Source = "windchill_icon.png" };
            AddToGrid(CurrWeatherGrid, WindChillIconImg, 1, 0);

            PrecipitationIconImg = new Image { HorizontalOptions = LayoutOptions.Start, Source = "rain_icon.png" };
            AddToGrid(CurrWeatherGrid, PrecipitationIconImg, 2, 0);

            PressureIconImg = new Image { HorizontalOptions = LayoutOptions.Start, Source = "pressure_icon.png" };
            AddToGrid(CurrWeatherGrid, PressureIconImg, 3, 0);

            WindIconImg = new Image { Margin = new Thickness(0, 5, 0, 0), HorizontalOptions = LayoutOptions.Start, Source = "wind_icon.png" };
            AddToGrid(CurrWeatherGrid, WindIconImg, 4, 0);

            CurrentTemperature = new Label { FontSize = 50, Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentTemperature, 0, 1);

            CurrentWindchill = new Label { Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentWindchill, 1, 1);

            CurrentPrecipitation = new Label { Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentPrecipitation, 2, 1);

            CurrentPressure = new Label { Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentPressure, 3, 1);

            CurrentWind = new Label { Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentWind, 4, 1);

            CurrentUv = new Label { Margin = new Thickness(0, 15, 6, 0), Style = GetResource<Style>("Content") };
            AddToGrid(CurrWeatherGrid, CurrentUv, 0, 1);

            CurrentWeatherImg = new Image { WidthRequest = 120, Margin = new Thickness(0, 20, 0, 0), Aspect = Aspect.AspectFit };
            AddToGrid(CurrWeatherGrid, CurrentWeatherImg, 0, 2, rowSpan: 5);

            contentStack.Children.Add(CurrWeatherGrid);

            // Precipitation forecast
            contentStack.Children.Add(CreateHeading("neerslagverwachting"));

            PrecipitationForecastGrid = new Grid
            {
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10)
            };
            PrecipitationForecastGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            for (var i = 0; i < 12; ++i)
                PrecipitationForecastGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            PrecipitationForecastGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(125) });
            PrecipitationForecastGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

            NoPrecipExpected = new Label
            {
                Text = "Geen neerslag verwacht",
                FontSize = 20,
                FontFamily = RainBarFontFamily,
                TextColor = Color.FromRgb(135, 135, 135),
                Margin = new Thickness(30, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddToGrid(PrecipitationForecastGrid, NoPrecipExpected, 0, 0, columnSpan: 14);

            var precipLegendImg = new Image
            {
                Source = "precip_legend.png",
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            AddToGrid(PrecipitationForecastGrid, precipLegendImg, 0, 0);

            RainBar1 = AddRainBar(1);
            RainBar2 = AddRainBar(2);
            RainBar3 = AddRainBar(3);
            RainBar4 = AddRainBar(4);
            RainBar5 = AddRainBar(5);
            RainBar6 = AddRainBar(6);
            RainBar7 = AddRainBar(7);
            RainBar8 = AddRainBar(8);
            RainBar9 = AddRainBar(9);
            RainBar10 = AddRainBar(10);
            RainBar11 = AddRainBar(11);
            RainBar12 = AddRainBar(12);

            RainBarTime1 = AddRainBarTime(1, "+5", 1);
            RainBarTime2 = AddRainBarTime(2, "+10", 2);
            RainBarTime3 = AddRainBarTime(3, "+15", 2);
            RainBarTime4 = AddRainBarTime(4, "+20", 2);
            RainBarTime5 = AddRainBarTime(5, "+25", 2);
            RainBarTime6 = AddRainBarTime(6, "+30", 2);
            RainBarTime7 = AddRainBarTime(7, "+35", 2);
            RainBarTime8 = AddRainBarTime(8, "+40", 2);
            RainBarTime9 = AddRainBarTime(9, "+45", 2);
            RainBarTime10 = AddRainBarTime(10, "+50", 2);
            RainBarTime11 = AddRainBarTime(11, "+55", 2);
            RainBarTime12 = AddRainBarTime(12, "+60", 2);

            contentStack.Children.Add(PrecipitationForecastGrid);

            // Short term forecast
            contentStack.Children.Add(CreateHeading("korte termijn"));

            ShortForecast = new Label { Style = GetResource<Style>("Content"), Margin = new Thickness(0, 0, 0, 12) };
            contentStack.Children.Add(ShortForecast);

            // Warnings
            contentStack.Children.Add(CreateHeading("waarschuwingen"));

            WarningsGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 12),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            WarningBoxColor = new BoxView { WidthRequest = 40, HeightRequest = 40 };
            var warningBoxStack = new StackLayout { Margin = new Thickness(0, 4, 0, 0), Children = { WarningBoxColor } };
            AddToGrid(WarningsGrid, warningBoxStack, 0, 0);

            WarningHeader = new Label { Style = GetResource<Style>("Content"), FontAttributes = FontAttributes.Bold };
            WarningContent = new Label { Style = GetResource<Style>("Content") };
            var warningTextStack = new StackLayout { Children = { WarningHeader, WarningContent } };
            AddToGrid(WarningsGrid, warningTextStack, 0, 1);

            contentStack.Children.Add(WarningsGrid);

            var scrollView = new ScrollView { Content = contentStack };

            var adBanner = new AdMobView();
            adBanner.SetValue(AdMobView.AdUnitIdProperty, "YOUR_AD_UNIT_ID");

            Content = new StackLayout { Children = { scrollView, adBanner } };
        }

        /// <summary>
        /// The bar sits in an End-aligned stack so that a larger HeightRequest grows it upward from
        /// the bottom of row 0. Column 0 holds the legend, so bars use columns 1 to 12.
        /// </summary>
        private BoxView AddRainBar(int column)
        {
            var rainBar = new BoxView
            {
                HeightRequest = 0,
                Opacity = 1,
                Color = GetResource<Color>("ThemeColor")
            };
            var rainBarStack = new StackLayout { VerticalOptions = LayoutOptions.End, Children = { rainBar } };
            AddToGrid(PrecipitationForecastGrid, rainBarStack, 0, column);
            return rainBar;
        }

        /// <summary>
        /// Time labels go in row 1 under the bars; all but the first are given a span of two
        /// columns.
        /// </summary>
        private Label AddRainBarTime(int column, string text, int columnSpan)
        {
            var rainBarTime = new Label
            {
                Text = text,
                FontSize = 12,
                FontFamily = RainBarFontFamily
            };
            AddToGrid(PrecipitationForecastGrid, rainBarTime, 1, column, columnSpan: columnSpan);
            return rainBarTime;
        }

        private static Label CreateHeading(string text)
        {
            return new Label { Text = text, Style = GetResource<Style>("Heading") };
        }

        /// <summary>
        /// Spans are set only when they differ from 1, which is already the grid default.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row, int column, int rowSpan = 1, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (rowSpan != 1)
                Grid.SetRowSpan(view, rowSpan);
            if (columnSpan != 1)
                Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
        }

        /// <summary>
        /// The key must exist in the application resources and hold a value of type T, or the cast
        /// fails.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
