/*
 * Shows a card-management page whose view model comes from the Splat locator. Its view model's
 * event toggles the side menu on the tab bar page passed to the constructor. ConvertToView hands
 * the page's MainView, bound to that view model, out through MyView. Refresh reloads the cards.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Splat;

using Synelin.ViewModel;
using Synelin.View.Home;
using Xamarin.Forms.PancakeView;
using Synelin.Helpers;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageCardPage : Base.ContentPageBase<ManageCardPageViewModel>
    {

        ManageCardPageViewModel viewModel;
        CustomTabbarPage customTabbarPage;

        public ContentView MyView;

        public ManageCardPage(CustomTabbarPage customTabbarPage)
        {
            InitializeComponent();

            SetValue(NavigationPage.HasNavigationBarProperty, false);

            BindingContext = Locator.Current.GetService<ManageCardPageViewModel>();
            viewModel = BindingContext as ManageCardPageViewModel;
            // The event's integer argument is ignored; each raise flips the side menu between open
            // and closed.
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;

            this.customTabbarPage = customTabbarPage;

        }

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

        /// <summary>
        /// MyView stays null until this runs.
        /// </summary>
        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        public override void Dispose()
        {
        }

        public void Refresh() 
        {
            viewModel.GetAllCardsAPI();
        }
		
		void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Clearing the selection after each tap removes the row highlight.
			ListCards.SelectedItem = null;
		}
    }
}
