/*
 * Shows the intro page with its navigation bar hidden, binding it to an IntroPageViewModel
 * obtained from Splat's service locator.
 */
using Splat;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IntroPage : ContentPageBase<IntroPageViewModel>
	{
		public IntroPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			// The view model must be registered with Splat before this page is constructed.
			BindingContext = Splat.Locator.Current.GetService<IntroPageViewModel>();
		}

		public override void Dispose()
		{
		}
	}
}
