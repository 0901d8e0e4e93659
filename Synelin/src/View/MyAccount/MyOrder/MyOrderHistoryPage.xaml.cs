/*
 * Shows the order history, taking its view model from the Splat service locator and opening or
 * closing the tab host's side menu each time that view model raises its event. ConvertToView hands
 * out MainView, bound to the same view model, through MyView, and Refresh reloads the history.
 */
using Splat;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyOrderHistoryPage : ContentPageBase<MyOrderHistoryPageViewModel>
    {
        MyOrderHistoryPageViewModel viewModel;

        public ContentView MyView;

        readonly CustomTabbarPage customTabbarPage;

        public MyOrderHistoryPage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            BindingContext = viewModel = Splat.Locator.Current.GetService<MyOrderHistoryPageViewModel>();
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
        }

        /// <summary>
        /// The int argument is not read; each event flips the menu, closing it when
        /// CustomTabbarPage reports it open and opening it otherwise.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        {
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation();
                return;
            }

            customTabbarPage.OpenAnimation();
        }

        public void ConvertToView()
        {
            // MainView gets the view model directly, so MyView carries its own binding context.
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public void Refresh()
        {
            if (viewModel == null)
            {
                // The as-cast yields null when BindingContext holds another type.
                viewModel = this.BindingContext as MyOrderHistoryPageViewModel;
            }
            viewModel.GetHistory();
        }

        public override void Dispose()
        {
        }
    }
}
