using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPageBase<PaymentPageViewModel>
    {
        PaymentPageViewModel viewModel;
        public PaymentPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        void OnTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // An empty box stays allowed so the field can be cleared.
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            double value = 0;

            // Anything double.TryParse rejects, such as "1a" or a lone "-", puts the previous text
            // back, which fires this handler again with valid text.
            if (!double.TryParse(e.NewTextValue, out value))
                ((Entry)sender).Text = e.OldTextValue;

        }

    }
}
