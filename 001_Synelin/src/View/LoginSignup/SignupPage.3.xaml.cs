using Synelin.Base;
using Synelin.Constants;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LoginSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupPage : ContentPageBase<SignupPageViewModel>
    {
        public SignupPage()
        {
            InitializeComponent();

            // The form opens on the password step, with the phone number step hidden.
            this.PasswordView.IsVisible = true;
            this.PhoneNumberView.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (string.IsNullOrEmpty(Domains.str_countryId) || string.IsNullOrEmpty(Domains.objLocationInfo?.city) || string.IsNullOrEmpty(Domains.objLocationInfo?.country_name))
            {
                // If no entry has dial code "+1", Find returns null and the next line throws; any
                // one of the three values being empty resets the country id.
                var objCountryCode = App.CountryCodes.Find(o => o.dial_code == "+1");
                Domains.str_countryId = objCountryCode.id;
            }
        }
    }
}
