/*
 * Xamarin.Forms page, compiled from XAML, that takes its view model type from the generic base and
 * hides the navigation bar.
 */
using Synelin.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.RatingReview
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductRatingPage : ContentPageBase<ViewModel.ProductRatingPageViewModel>
    {
        public ProductRatingPage()
        {
            InitializeComponent();

            // hide navigation bar
            SetValue(NavigationPage.HasNavigationBarProperty, false);
        }

        /// <summary>
        /// The empty override does nothing and does not call the base Dispose.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
