/*
 * Code-behind for a compiled XAML content view whose constructor only builds its declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZallaLix.App.Pages.Parts.UwpOverview
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BgUwp : ContentView
    {
        public BgUwp()
        {
            InitializeComponent();
        }
    }
}
