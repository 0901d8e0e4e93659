/*
 * Builds a change-password page which, when opened from the side menu, takes its view model from
 * the Splat locator and toggles the host's side menu whenever that view model raises its event.
 * ConvertToView hands out MainView so the page's content can be embedded elsewhere.
 */
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Synelin.ViewModel;
using Synelin.Base;
using Synelin.View.Home;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPageBase<ChangePasswordPageViewModel>
    {
        private ChangePasswordPageViewModel viewModel;
        public ContentView MyView;
        private CustomTabbarPage customTabbarPage;

        public ChangePasswordPage(CustomTabbarPage customTabbarPage, MenuType menuType = MenuType.None)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // For any other menu type, no binding context is set and customTabbarPage stays unset.
            if (menuType == MenuType.sidemenu)
            {
                BindingContext = Splat.Locator.Current.GetService<ChangePasswordPageViewModel>();
                viewModel = BindingContext as ChangePasswordPageViewModel;
                viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
                this.customTabbarPage = customTabbarPage;
                viewModel.InitWithNavParam(MenuType.sidemenu);
            }
        }
        /// <summary>
        /// The int argument is ignored; the static IsSideMenuOpen flag alone decides between
        /// closing and opening.
        /// </summary>
        private void ViewModel_OnSendToXamlEvent(int value)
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
        public void ConvertToView()
        {
            // If the page was not built from the side menu, viewModel is null here.
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public override void Dispose()
        {
        }
    }
}
