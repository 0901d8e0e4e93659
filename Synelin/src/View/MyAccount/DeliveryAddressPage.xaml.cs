/*
 * Shows a delivery-address list that can be embedded as a view inside a custom tabbed page. Init
 * resolves the view model from Splat's locator and subscribes to its event, which toggles the tab
 * page's side-menu animation. ConvertToView then exposes MainView bound to that model. The list
 * reloads on Refresh and OnAppearing, and tapping an item runs the select command.
 */
using Splat;
using Synelin.Base;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryAddressPage : ContentPageBase<DeliveryAddressPageViewModel>
    {
        private DeliveryAddressPageViewModel viewModel;
        public ContentView MyView;
        private CustomTabbarPage customTabbarPage;

        public DeliveryAddressPage(MenuType menuType = MenuType.None)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this,false);
        }

        public void Init(CustomTabbarPage customTabbarPage, MenuType menuType = MenuType.None)
        {
            // Only the side-menu type sets the view model and tab page; any other value leaves
            // both null for later calls.
            if (menuType == MenuType.sidemenu)
            {
                BindingContext = Splat.Locator.Current.GetService<DeliveryAddressPageViewModel>();
                viewModel = BindingContext as DeliveryAddressPageViewModel;
                viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
                this.customTabbarPage = customTabbarPage;
                viewModel.InitWithNavParam(MenuType.sidemenu);
            }
        }

        private void ViewModel_OnSendToXamlEvent(int value)
        {
            // The int argument is ignored; each event flips the menu according to the shared
            // static open flag.
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation();
            }
            else
            {
                customTabbarPage.OpenAnimation();
            }
        }

        public void ConvertToView()
        {
            // Call after Init, otherwise MainView is bound to null.
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public override void Dispose()
        {
        }

        public void Refresh()
        {
            viewModel.GetAllAddress();
        }

        protected override void OnAppearing()
        {
            if (viewModel == null)
            {
                // Falls back to a binding context set elsewhere when Init did not assign the view
                // model.
                viewModel = BindingContext as DeliveryAddressPageViewModel;
            }
            viewModel.GetAllAddress();
            base.OnAppearing();
        }

        private void AddressList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            viewModel.CmdSelectAddress.Execute(e.Item);
        }
    }
}
