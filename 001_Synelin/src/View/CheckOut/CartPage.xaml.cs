using Splat;
using Synelin.Base;
using Synelin.Helpers;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartPage : ContentPageBase<CartPageViewModel>
	{
        CartPageViewModel viewModel;

        public ContentView MyView;
        private readonly CustomTabbarPage customTabbarPage;

        public CartPage(CustomTabbarPage customTabbarPage)
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);


            BindingContext = Locator.Current.GetService<CartPageViewModel>();

            // A missing registered service leaves this null, and the next line then throws.
            viewModel = BindingContext as CartPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent; ;
            this.customTabbarPage = customTabbarPage;
        }

        /// <summary>
        /// Toggles the side menu whatever value is sent: closes it if open, otherwise opens it.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        { 
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
                return;
            }

            customTabbarPage.OpenAnimation();
        }
        /// <summary>
        /// Hands MainView, bound to this view model, to the host tab page; MyView stays null until
        /// this runs.
        /// </summary>
        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public void Refresh()
        {
            viewModel.ISDeliverySelected = AppData.IsDeliveryModeSelected;
            // Pickup is always the opposite of delivery, so exactly one mode is selected.
            viewModel.IsPickUpSelected = !AppData.IsDeliveryModeSelected;
            viewModel.IsShowNoItem = false;
            viewModel.IsShowOtherView = true;

            AppData.GetWalletBalance();

            viewModel.CartDetail = null;
            viewModel.IsCouponCodeApplied = false;
            viewModel.TxtOrderComment = "";

            viewModel.GetAllAddress();
        }

        public override void Dispose()
        {
        }
    }
}
