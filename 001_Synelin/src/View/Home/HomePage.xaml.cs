using System;
using System.Linq;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        private HomePageViewModel viewModel;
        public ContentView MyView;
        private CustomTabbarPage customTabbarPage;
        public HomePage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            this.viewModel = Splat.Locator.Current.GetService<HomePageViewModel>();
            this.viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
            SearchText.Completed += RestSearchText_Completed;

        }

        /// <summary>
        /// The value argument is ignored. Each event toggles the side menu according to the shared
        /// open flag.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        {
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
            }
            else
            {
                customTabbarPage.OpenAnimation();
            }
        }

        public ContentView ConvertToView()
        {
            MainView.ForceLayout();
            MainView.BindingContext = viewModel;
            return MainView;
        }

        public void Refresh()
        {
            SearchText.Unfocus();
            // Banners and categories load only until available, while APICall reloads favourites
            // and top-rated lists on every refresh.
            if (!viewModel.IsBannerAvailable)
            {
                viewModel.GetBanners();
            }
            if (!viewModel.IsBuisnessCategoryAvailable)
            {
                // The category type follows the delivery selection.
                viewModel.GetBuisnessCategory((RestaurantType)(viewModel.ISDeliverySelected ? 1 : 2));
            }
            APICall();
            viewModel.TxtRestSearch = "";
            try
            {
                if (!Synelin.Helpers.AppData.IsAppUpdatedShowed)
                {
                    // The flag is set before the versions are read, so the update check runs at
                    // most once per flag lifetime, even when parsing throws.
                    Synelin.Helpers.AppData.IsAppUpdatedShowed = true;
                    double appApiVersion = Convert.ToDouble(Synelin.Helpers.Settings.VersionInfo.apiVersion);
                    // Both versions must parse as one number in the current culture. A string with
                    // several dot-separated parts throws, and the catch below skips the prompt.
                    double currentAppVersion = Convert.ToDouble(VersionTracking.CurrentVersion);
                    if (appApiVersion > currentAppVersion && Synelin.Helpers.Settings.VersionInfo.checkVersionUpdate)
                    {
                        viewModel.VersionCheck();
                    }
                }

            }
            catch(Exception)
            {

            }

        }
        public void APICall()
        {
            if (viewModel == null)
            {
                viewModel = BindingContext as HomePageViewModel;
            }
            viewModel.GetFavouriteListAPI(RestaurantType.All);
            viewModel.GetTopRatedRestaurantsAPI((RestaurantType)(viewModel.ISDeliverySelected ? 1 : 2));
        }

        private void RestSearchText_Completed(object sender, EventArgs e)
        {
            SearchText.Unfocus();
            // Empty search text never runs the search command.
            if(!string.IsNullOrEmpty(viewModel.TxtRestSearch))
            {
                viewModel.CmdRestaurantSearch.Execute(null);
            }
        }

        public override void Dispose()
        {
        }
    }
}
