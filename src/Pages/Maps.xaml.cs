/*
 * Tabbed page whose temperature map image reloads from the web each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Maps : TabbedPage
    {
        public Maps ()
		{
			InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The timestamp query changes the URL between appearances, so no cached copy is
            // reused.
            TempMap.Source = ImageSource.FromUri(new Uri("https://data.weathermaps.example/maps/curr_temp_symbols.png?r=" + DateTime.Now.ToString() ));
        }
    }
}
