/*
 * Builds the slide-menu page, taking its view model from the Splat locator and passing each value
 * the view model raises to the given tabbed page's CloseAnimation. Callers must run ConvertToView
 * to bind MainView and expose it through MyView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Synelin.Base;
using Synelin.ViewModel;
using Splat;
using Synelin.View.Home;

namespace Synelin.View.SlideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlideMenuPage : ContentPageBase<SlideMenuPageViewModel>
    {
        private SlideMenuPageViewModel viewModel;
        public ContentView MyView;

        private Home.CustomTabbarPage customTabbarPage;

        public SlideMenuPage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = Locator.Current.GetService<SlideMenuPageViewModel>();

            // The locator must return a SlideMenuPageViewModel, or viewModel is null and the
            // subscription below throws.
            viewModel = BindingContext as SlideMenuPageViewModel;

            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;

            this.customTabbarPage = customTabbarPage;
        }

        private void ViewModel_OnSendToXamlEvent(int value)
        {
            customTabbarPage.CloseAnimation(value);
        }

        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            // MyView stays null until this method runs.
            MyView = MainView;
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
