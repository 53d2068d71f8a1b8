/*
 * Code-behind for a compiled XAML page whose constructor only loads the declared layout, adding no
 * logic.
 */
using ZallaLix.App.Classes;
using ZallaLix.App.Elements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Payment : ContentPage
    {
        public Payment()
        {
            InitializeComponent();
        }
    }
}
