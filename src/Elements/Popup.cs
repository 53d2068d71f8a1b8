using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

namespace ZallaLix.App.Elements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Popup : PopupPage
	{
		public Popup ()
		{
			//inits the xaml component
			InitializeComponent();

            // Runs after InitializeComponent so the named switches exist before stored values are
            // written to them.
            SetRadarVariables();
		}

        // precipitation type and lightning toggle variables are stored in Application.Properties, set default value to false
        public void SetRadarVariables()
        {
            // check if the toggle variables are stored
            if (Application.Current.Properties.ContainsKey("RadarPrecipTypeToggle"))
            {
                // Only the precip key is checked; both keys are always written together here, so
                // the lightning key is assumed present too.
                RadarPrecipType.IsToggled = (bool)Application.Current.Properties["RadarPrecipTypeToggle"];
                RadarLightning.IsToggled = (bool)Application.Current.Properties["RadarLightningToggle"];
            }
            else
            {
                // Both toggles default to false, matching the switches' XAML default, so later
                // reads can cast without a missing key.
                Application.Current.Properties["RadarPrecipTypeToggle"] = Application.Current.Properties["RadarLightningToggle"] = false;
            }
        }

        // store precip type and lightning toggle states upon switching
        private void RadarPrecipType_Toggled(object sender, ToggledEventArgs e)
        {
            Application.Current.Properties["RadarPrecipTypeToggle"] = RadarPrecipType.IsToggled;
        }

        private void RadarLightning_Toggled(object sender, ToggledEventArgs e)
        {
            Application.Current.Properties["RadarLightningToggle"] = RadarLightning.IsToggled;
        }

        void OnClose(object sender, EventArgs e)
		{
            // The returned task is not awaited, so the close handler returns before the popup is
            // gone.
            Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();
		}
	}
}
