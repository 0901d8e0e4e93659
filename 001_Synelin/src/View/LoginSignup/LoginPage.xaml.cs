using System.Threading.Tasks;
using Synelin.Base;
using Synelin.Data.Base;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LoginSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPageBase<LoginPageViewModel>
    {
        private LoginPageViewModel viewModel;

        uint AnimationTime = 500;

        public LoginPage()
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            // The e-mail panel starts one screen width off to the right so the phone panel is the
            // only one visible; the slide handler moves it back to 0 when e-mail is chosen.
            EmailView.TranslationX = AppData.ScreenWidth;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            if (viewModel == null)
            {
                viewModel = this.BindingContext as LoginPageViewModel;
            }
            // This subscribes on every appearance and nothing here unsubscribes, so a page shown
            // twice runs the slide handler twice per event.
            this.viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;


            if (viewModel.SelectedCountry == null)
            {
                viewModel.SelectedCountry =
                    viewModel.LstCountry.Find(o => o.dial_code == "+1");

            }

        }

        private async void ViewModel_OnSendToXamlEvent(int value)
        {
            // Only event value 1 triggers a panel slide; other values are ignored here.
            if (value == 1)
            {
                if (viewModel.IsLoginPhoneSelected)
                {
                    // WhenAny resumes once the first translation finishes; both share
                    // AnimationTime, so they end together.
                    await Task.WhenAny(
                     PhoneNumberView.TranslateTo(0, 0, AnimationTime),
                     EmailView.TranslateTo(AppData.ScreenWidth, 0, AnimationTime));
                }
                else
                {
                    await Task.WhenAny(
                     PhoneNumberView.TranslateTo(0 - AppData.ScreenWidth, 0, AnimationTime),
                     EmailView.TranslateTo(0, 0, AnimationTime));
                }
            }

        }



        public override void Dispose()
        {
        }
    }
}
