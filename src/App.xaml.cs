using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // The app-wide styles are loaded before any page is made, so pages can look them up.
            InitializeComponent();

            MainPage = new NavigationPage(new MainPage());
        }
    }
}
