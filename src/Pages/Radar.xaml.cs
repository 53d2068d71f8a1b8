/*
 * Shows a web radar map in an embedded view, building its URL from two boolean app properties and
 * hiding it when the network is down. The constructor loads the map once and adds refresh and
 * settings toolbar items. Refresh rebuilds the URL from the current properties, settings pushes a
 * settings page, and a layer icon opens a popup.
 */
using ZallaLix.App.Classes;
using ZallaLix.App.Elements;
using ZallaLix.App.Resources;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Radar : ContentPage
    {
        private Popup radarPopup;

        public Radar()
        {
            InitializeComponent();
             
            // Set up with SetRadarVariables before the map is first loaded.
            radarPopup = new Popup();
            radarPopup.SetRadarVariables();

            StartEmbeddedRadar();

            ToolbarItem refreshButton = new ToolbarItem();
            // UWP resolves the icon under the Resources/Images folder, while other platforms use
            // the bare file name.
            refreshButton.IconImageSource = (Device.RuntimePlatform == "UWP" ? "Resources/Images/refresh_icon.png" : "refresh_icon.png");
            refreshButton.Text = "Ververs";
            refreshButton.Command = new Command(RefreshPage);
            this.ToolbarItems.Add(refreshButton);

            ToolbarItem settingsButton = new ToolbarItem();
            settingsButton.IconImageSource = (Device.RuntimePlatform == "UWP" ? "Resources/Images/settings_icon.png" : "settings_icon.png");
            settingsButton.Text = "Instellingen";
            settingsButton.Command = new Command(ShowSettingsPage);
            this.ToolbarItems.Add(settingsButton);
        }

        private void StartEmbeddedRadar()
        {
            // When offline the map is hidden and its source is left unchanged.
            if (NetworkStatus.GetStatus())
            {
                EmbeddedRadarMap.IsVisible = true;
                // Each branch maps one combination of the two toggles to the query values, e.g.
                // precip on and lightning off gives preciptype=true&lightning=false. A missing key
                // makes the Properties indexer throw, and a non-bool value makes the cast fail.
                if ((bool)App.Current.Properties["RadarPrecipTypeToggle"] && (bool)App.Current.Properties["RadarLightningToggle"])
                {
                    // The t parameter appends the current local time, so each load produces a
                    // different URL.
                    EmbeddedRadarMap.Source = "https://www.rain-radar.example/pages/radar_map.html?preciptype=true&lightning=true&t=" + System.DateTime.Now;
                }
                else if ((bool)App.Current.Properties["RadarPrecipTypeToggle"] && !(bool)App.Current.Properties["RadarLightningToggle"])
                {
                    EmbeddedRadarMap.Source = "https://www.rain-radar.example/pages/radar_map.html?preciptype=true&lightning=false&t=" + System.DateTime.Now;
                }
                else if (!(bool)App.Current.Properties["RadarPrecipTypeToggle"] && (bool)App.Current.Properties["RadarLightningToggle"])
                {
                    EmbeddedRadarMap.Source = "https://www.rain-radar.example/pages/radar_map.html?preciptype=false&lightning=true&t=" + System.DateTime.Now;
                }
                else
                {
                    EmbeddedRadarMap.Source = "https://www.rain-radar.example/pages/radar_map.html?preciptype=false&lightning=false&t=" + System.DateTime.Now;
                }                    
            }
            else
            {
                EmbeddedRadarMap.IsVisible = false;
            }         
        }

        /// <summary>
        /// Creates a new Popup on each tap and shows it through Rg.Plugins.Popup's PushPopupAsync.
        /// </summary>
        private async void RadarLayerIconClicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Popup());
        }

        /// <summary>
        /// Re-reads the network status and both toggles, so changed settings show up only after
        /// this runs.
        /// </summary>
        private void RefreshPage()
        {
            StartEmbeddedRadar();
        }

        /// <summary>
        /// This is async void because it is run as a Command action. It only pushes the Settings
        /// page and does not rebuild the map.
        /// </summary>
        private async void ShowSettingsPage()
        {
            await Navigation.PushAsync(new Settings());
        }
    }
}
