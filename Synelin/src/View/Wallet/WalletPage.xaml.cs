/*
 * Shows the wallet screen inside a custom tab bar page. For the side menu, the constructor takes
 * the view model from the Splat locator, subscribes to its event to toggle the side menu, and
 * starts it with the side-menu parameter. ConvertToView exposes the XAML MainView bound to that
 * view model, while Refresh and OnAppearing reload transaction data.
 */
using Splat;
using Synelin.Base;
using Synelin.Helpers;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Wallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalletPage : ContentPageBase<WalletPageViewModel>
    {
        CustomTabbarPage customTabbarPage { get; set; }
        public ContentView MyView;
        WalletPageViewModel viewModel;

        public WalletPage(CustomTabbarPage customTabbarPage, MenuType menuType = MenuType.None)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);


            // Only this path sets the binding context, hooks the event and stores
            // customTabbarPage; any other menu type leaves all three unset.
            if (menuType == MenuType.sidemenu)
            {

                BindingContext = Splat.Locator.Current.GetService<WalletPageViewModel>();

                viewModel = BindingContext as WalletPageViewModel;
                viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
                this.customTabbarPage = customTabbarPage;
                viewModel.InitWithNavParam(MenuType.sidemenu);
            }
        }

        void ViewModel_OnSendToXamlEvent(int value)
        {
            // The event's integer is ignored; the shared IsSideMenuOpen flag alone picks close or
            // open.
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
            }
            else {
                customTabbarPage.OpenAnimation();
            }
        }


        public void ConvertToView()
        {
            // viewModel is null here unless the side-menu constructor path or OnAppearing has
            // already set it.
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public void Refresh() {
            AppData.GetWalletBalance();
            viewModel.GetTransactionAPI();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Falls back to a binding context assigned from outside when the constructor skipped
            // the side-menu path.
            if(viewModel == null)
            {
                viewModel = this.BindingContext as WalletPageViewModel;
            }
            viewModel.GetTransactionAPI();
        }

        public override void Dispose()
        {
        }
    }
}
