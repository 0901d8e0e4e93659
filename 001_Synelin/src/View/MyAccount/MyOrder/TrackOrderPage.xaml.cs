using Synelin.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Synelin.ViewModel;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TrackOrderPage : ContentPageBase<TrackOrderPageViewModel>

    {
        TrackOrderPageViewModel viewModel;
        public TrackOrderPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        public override void Dispose()
        {
        }

        protected override void OnAppearing()
        {
           
            base.OnAppearing();

            if (viewModel == null)
            {
                // Cached on first appearance; if BindingContext is not a TrackOrderPageViewModel
                // the cast gives null and the TrackOrder call throws.
                viewModel = BindingContext as TrackOrderPageViewModel;
            }
             // Runs on every appearance, so the status is fetched again each time the page is
             // shown.
             viewModel.TrackOrder();
            TrackOrderPageViewModel.IsPageShowing = true;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Static flag shared by all instances.
            TrackOrderPageViewModel.IsPageShowing = false;
        }

    }
}
