using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackOrderPage : ContentPageBase<TrackOrderPageViewModel>
    {
        public TrackOrderPage()
        {
            // Set before InitializeComponent so the compiled markup's bindings resolve against
            // this view model from the start.
            BindingContext = ViewModel;

            InitializeComponent();
        }
    }
}
