/*
 * Hosts a page whose view model comes from the Splat locator and whose view-model event toggles
 * the side menu of the tab bar page passed in. ConvertToView exposes MainView, bound to that same
 * view model, through MyView.
 */
using Synelin.Base;
using Synelin.Service;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Splat;
namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoLoginPage : ContentPageBase<NoLoginPageViewModel>
	{
        NoLoginPageViewModel viewModel;
        public ContentView MyView;
        CustomTabbarPage customTabbarPage;
        public NoLoginPage (CustomTabbarPage customTabbarPage)
		{
			InitializeComponent ();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            BindingContext = Locator.Current.GetService<NoLoginPageViewModel>();
            viewModel = this.BindingContext as NoLoginPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
        }

        /// <summary>
        /// The int argument is ignored; the static IsSideMenuOpen flag alone decides whether the
        /// menu closes or opens.
        /// </summary>
        private void ViewModel_OnSendToXamlEvent(int value)
        {
            if (CustomTabbarPage.IsSideMenuOpen == true)
            {
                customTabbarPage.CloseAnimation(0);
            }
            else
                customTabbarPage.OpenAnimation();

        }

        /// <summary>
        /// MyView stays null until this runs.
        /// </summary>
        public void ConvertToView()
        {
            this.MainView.BindingContext = viewModel;
            MyView = this.MainView;
        }
        public override void Dispose()
        {
        }
        /// <summary>
        /// Sets NoLoginTitle on the shared view model, the same object MainView is bound to after
        /// ConvertToView.
        /// </summary>
        public void Refresh(string value)
        {
            viewModel.NoLoginTitle = value;
        }
    }
}
