/*
 * Builds the app's tabbed main page and adds two toolbar buttons that open the Maps and Payment
 * pages by pushing them onto the navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZallaLix.App.Pages;

namespace ZallaLix.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        public MainPage()
        {
            // Loads the page's XAML markup before the toolbar items are added in code.
            InitializeComponent();

            ToolbarItem mapsButton = new ToolbarItem();
            // On UWP the icon is found by its path under Resources/Images, while other platforms
            // use the bare file name.
            mapsButton.IconImageSource = (Device.RuntimePlatform == "UWP" ? "Resources/Images/maps_icon.png" : "maps_icon.png");
            mapsButton.Text = "Kaarten";
            mapsButton.Command = new Command(ShowMapsPage);
            this.ToolbarItems.Add(mapsButton);

            ToolbarItem paymentButton = new ToolbarItem();
            paymentButton.IconImageSource = (Device.RuntimePlatform == "UWP" ? "Resources/Images/coffee_icon.png" : "coffee_icon.png");
            paymentButton.Text = "Kopje koffie";
            paymentButton.Command = new Command(ShowPaymentPage);
            this.ToolbarItems.Add(paymentButton);
        }

        private async void ShowMapsPage()
        {
            // Each tap creates and pushes a new Maps instance, so repeated taps stack separate
            // copies.
            await Navigation.PushAsync(new Maps());
        }

        private async void ShowPaymentPage()
        {
            await Navigation.PushAsync(new Payment());
        }
    }
}
