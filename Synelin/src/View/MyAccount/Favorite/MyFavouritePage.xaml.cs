/*
 * Resolves its view model from the Splat locator and wires it to a tab page: the view model's
 * event toggles the tab page's side menu, and MainView, bound to the same view model, is handed
 * out through MyView.
 */
namespace Synelin.View.MyAccount.Favorite
{
	using Splat;
	using Synelin.Base;
	using Synelin.View.Home;
	using Synelin.ViewModel;

	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class MyFavouritePage : ContentPageBase<MyFavouritePageViewModel>
	{
		MyFavouritePageViewModel viewModel;
		CustomTabbarPage customTabbarPage;
		public Xamarin.Forms.ContentView MyView;

		public MyFavouritePage(CustomTabbarPage customTabbarPage)
		{
			InitializeComponent();
			BindingContext = Splat.Locator.Current.GetService<MyFavouritePageViewModel>();
			viewModel = BindingContext as MyFavouritePageViewModel;
			// The event's int argument is ignored, so each raise just flips the side menu open or
			// closed.
			viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
			this.customTabbarPage = customTabbarPage;
		}

		void ViewModel_OnSendToXamlEvent(int value)
		{
			if (CustomTabbarPage.IsSideMenuOpen)
				customTabbarPage.CloseAnimation(0);
			else
				customTabbarPage.OpenAnimation();
		}

		public void ConvertToView()
		{
			MainView.BindingContext = viewModel;
			// MyView stays null until this method runs.
			MyView = MainView;
		}

		public void Refresh()
		{
			viewModel.GetFavouriteListAPI();
		}
	}
}
