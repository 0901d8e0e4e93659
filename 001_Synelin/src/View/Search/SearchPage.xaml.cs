using System.Diagnostics.Contracts;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Splat;
using Synelin.View.Home;

namespace Synelin.View.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPageBase<SearchPageViewModel>
    {
        /// <summary>
        /// Static, so it is shared by every SearchPage. Setting it makes the next Refresh reload
        /// both lists, whatever is selected or already loaded.
        /// </summary>
        public static bool IsRefreshData = false;
        private SearchPageViewModel viewModel;
        public ContentView MyView;
        CustomTabbarPage customTabbarPage;
        public SearchPage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            viewModel = Locator.Current.GetService<SearchPageViewModel>();
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
        }
        private void ViewModel_OnSendToXamlEvent(int value)
        {
            // Toggles the side menu from its current state. The event's value is not read.
            if (CustomTabbarPage.IsSideMenuOpen)
                customTabbarPage.CloseAnimation();
            else
                customTabbarPage.OpenAnimation();
        }
        public override void Dispose()
        {
        }
        public ContentView ConvertToView()
        {
            MainView.ForceLayout();
            MainView.BindingContext = viewModel;
            return MainView;
        }
        public void BindingViewModel(bool RemovedBinding = false)
        {
        }
        public void Refresh()
        {
            // Without a forced reload, merchants load only when the merchant option is selected
            // and none are available yet.
            if ((!viewModel.IsRestaurentAvailable && viewModel.IsMerchantSelected) || IsRefreshData)
            {
                viewModel.GetTopRatedRestaurantsAPI();
            }
            if ((!viewModel.IsProductAvailable && viewModel.IsItemSelected) || IsRefreshData)
            {
                viewModel.GetProductAPI();
            }
            // Cleared after one Refresh, so a forced reload runs only once per request.
            IsRefreshData = false;
        }
        void CustomEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (viewModel.IsMerchantSelected)
                viewModel.GetTopRatedRestaurantsAPI();
            if (viewModel.IsItemSelected)
                viewModel.GetProductAPI();
        }


        public void SearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = this.BindingContext as SearchPageViewModel;
            }
            // Only an exact empty string clears the icon flag. Whitespace, or null text, sets it.
            if (SearchText.Text == "")
            {
                viewModel.IsIconChanged = false;
            }
            else
            {
                viewModel.IsIconChanged = true;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
			// Replaces the instance resolved in the constructor with the page's BindingContext.
			viewModel = BindingContext as SearchPageViewModel;
            if (!ViewModel.IsRestaurentAvailable)
            {
                viewModel.GetTopRatedRestaurantsAPI();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
