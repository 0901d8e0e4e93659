/*
 * Builds a page from its compiled XAML, hides its navigation bar and keeps the hardware back
 * button from leaving it.
 */
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentSuccessfullPage : ContentPageBase<PaymentSuccessfullPageViewModel>
    {
        public PaymentSuccessfullPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
        public override void Dispose()
        {
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
