/*
 * Settings page where the user picks between a location switch and a manually typed location, and
 * sees app info. Each time the page appears, the switch and the entry are refilled from
 * GeoLocation. Toggling the switch stores its state in the app's Properties under
 * "locationSwitch", and the entry is disabled while the switch is on. A Home toolbar item returns
 * to the root page.
 */
using ZallaLix.App.Classes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            // Must come before ShowAppInfo, which writes to DeveloperAppInfo, a control created by
            // the XAML.
            InitializeComponent();

            // On UWP the icon is looked up by resource folder path, on other platforms by bare
            // file name.
            var toolbarItem = new ToolbarItem
            {
                IconImageSource = Device.RuntimePlatform == "UWP" ? "Resources/Images/home_icon.png" : "home_icon.png",
                Text = "Home",
                Command = new Command(this.NavigateToOverview)
            };

            ToolbarItems.Add(toolbarItem);

            ShowAppInfo();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Refilled on every appearance rather than once, so changes made elsewhere show when
            // the user returns here.
            LocationSwitch.IsToggled = GeoLocation.GpsUserToggled();
            LocationEntry.Text = GeoLocation.GetStoredLocation();
        }

        private void LocationSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            App.Current.Properties["locationSwitch"] = LocationSwitch.IsToggled;

            // Manual entry is only editable while the switch is off.
            if (LocationSwitch.IsToggled == true)
            {
                LocationEntry.IsEnabled = false;
            }
            else
            {
                LocationEntry.IsEnabled = true;
            }
        }

        private async void LocationEntry_Completed(object sender, EventArgs e)
        {
            // The check mark shows whether the last completed entry was accepted.
            ManualLocValidImg.IsVisible = await GeoLocation.ManualLocation(LocationEntry.Text);
        }

        private async void GpsIconClicked(object sender, EventArgs e)
        {
            // Replaces whatever the user had typed.
            LocationEntry.Text = await GeoLocation.GpsLocation();
        }

        private void ShowAppInfo()
        {
            DeveloperAppInfo.Text = "Versie: 0.9.19" + Environment.NewLine + "Ontwikkelaar: Jan de Vries";
        }

        private async void NavigateToOverview()
        {
            // Back to the main page under this one, on its Overview tab, instead of stacking a new one.
            var mainPage = (MainPage)Navigation.NavigationStack[0];
            // Set before popping, so the root page already shows this tab when it reappears.
            mainPage.CurrentPage = mainPage.Children[0];
            await Navigation.PopToRootAsync();
        }
    }
}
