/*
 * Xamarin.Forms page typed to AgentRatingReviewViewModel through ContentPageBase, built from
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Synelin.ViewModel;
using Synelin.Base;

namespace Synelin.View.Rating
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgentRatingReview : ContentPageBase<AgentRatingReviewViewModel>
    {
        public AgentRatingReview()
        {
            InitializeComponent();
            // This attached property hides the bar only while the page sits inside a
            // NavigationPage.
            SetValue(NavigationPage.HasNavigationBarProperty, false);
        }

        public override void Dispose()
        {
        }
    }
}
