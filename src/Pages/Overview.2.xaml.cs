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
        /// <summary>
        /// Content comes only from the compiled XAML; nothing is set in code.
        /// </summary>
        public Overview()
        {
            InitializeComponent();
        }
    }
}
