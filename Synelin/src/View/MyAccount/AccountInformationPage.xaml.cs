/*
 * Hosts the account details form, binding it to a view model resolved from the Splat locator.
 * Every event the view model raises unfocuses both name fields and toggles the tab bar page's side
 * menu. ConvertToView exposes MainView, bound to that same view model, through MyView, and Refresh
 * reloads customer details.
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
    public partial class AccountInformationPage : ContentPageBase<AccountInformationPageViewModel>
    {
        private AccountInformationPageViewModel viewModel;
        private CustomTabbarPage customTabbarPage;
        public ContentView MyView;
        public AccountInformationPage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = Locator.Current.GetService<AccountInformationPageViewModel>();
            // The `as` cast yields null if the resolved service is not this view model type, and
            // the subscription below would then throw.
            viewModel = BindingContext as AccountInformationPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
        }
        /// <summary>
        /// The int argument is ignored, so every raised event toggles the menu based only on the
        /// static IsSideMenuOpen flag.
        /// </summary>
        private void ViewModel_OnSendToXamlEvent(int value)
        {
            TxtFirstName.Unfocus();
            TxtLastName.Unfocus();
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
            }
            else
            {
                customTabbarPage.OpenAnimation();
            }
        }
        /// <summary>
        /// MyView stays null until this runs.
        /// </summary>
        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }
        public void Refresh()
        {
            viewModel.SubmitButtonVisible = false;
            viewModel.GetCustomerDetails();
        }
        public override void Dispose()
        {
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
