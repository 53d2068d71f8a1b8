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
            // Creates the Overview, Radar and Forecast tabs from the XAML.
            InitializeComponent();
        }
    }
}
