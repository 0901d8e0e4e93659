/*
 * Code-behind for a live order tracking page without a navigation bar. Each time the page appears,
 * it takes its view model from the binding context, starts order tracking and sets a static flag
 * marking the page as shown. Leaving the page clears the route flag and the shown flag. Vertical
 * swipes toggle the order status.
 */
using Synelin.Base;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LiveTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveTrackingPage : ContentPageBase<LiveTrackingPageViewModel>
    {
        /// <summary>
        /// Cached from BindingContext on first appearance, so OnDisappearing and OnSwiped rely on
        /// OnAppearing having run first.
        /// </summary>
        private LiveTrackingPageViewModel viewModel;

        public LiveTrackingPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel == null)
            {
                viewModel = BindingContext as LiveTrackingPageViewModel;
            }

            // track order api
            viewModel.TrackOrderAPI();
            // Static, so it is shared by every instance; it is set after tracking starts and
            // cleared again in OnDisappearing.
            LiveTrackingPageViewModel.IsPageShowing = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Reset when leaving; the next appearance calls TrackOrderAPI again.
            viewModel.HasRouteRunning = false;
            LiveTrackingPageViewModel.IsPageShowing = false;
        }

        private async void OnSwiped(object sender, SwipedEventArgs e)
        {
            // Up sets IsShowOrderStatus and down clears it; horizontal swipes change nothing.
            switch (e.Direction)
            {
                case SwipeDirection.Up:
                    viewModel.IsShowOrderStatus = true;
                    break;
                case SwipeDirection.Down:
                    viewModel.IsShowOrderStatus = false;
                    break;
                case SwipeDirection.Left:
                    break;
                case SwipeDirection.Right:
                    break;
                default:
                    break;
            }
        }

        public override void Dispose()
        {
        }
    }
}
