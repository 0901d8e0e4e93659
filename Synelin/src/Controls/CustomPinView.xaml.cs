/*
 * Xamarin.Forms view built from compiled XAML whose label shows the title given to the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPinView : ContentView
    {
        public CustomPinView(string img, string title)
        {
            // Must run first, because lblTitle stays null until the XAML loads.
            InitializeComponent();

            lblTitle.Text = title;
        }
    }
}
