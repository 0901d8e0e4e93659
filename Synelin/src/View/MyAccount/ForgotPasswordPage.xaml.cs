/*
 * Slides the page between a phone-number form and an email form when the view model raises an
 * integer event. The constructor hides the navigation bar and parks the email form one screen
 * width to the right, so the phone form shows first. Each appearance takes the view model from the
 * binding context once, re-hooks the event and picks a default country.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Synelin.ViewModel;
using Synelin.Base;
using Synelin.Data.Base;
using Synelin.Data.Command;
using Synelin.Helpers;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPageBase<ForgotPasswordPageViewModel>
    {
        private ForgotPasswordPageViewModel viewModel;
        uint AnimationTime = 500;

        public ForgotPasswordPage()
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            // The handler below moves this back to 0 when email is chosen.
            EmailView.TranslationX = AppData.ScreenWidth;
        }

        public override void Dispose()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel == null)
            {
                viewModel = this.BindingContext as ForgotPasswordPageViewModel;
            }

            // Subscribes on every appearance; the earlier handler is taken off first, so each
            // return to this page keeps one handler.
            this.viewModel.OnSendToXamlEvent -= ViewModel_OnSendToXamlEvent;
            this.viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;

            if (viewModel.SelectedCountry == null)
            {
                // Runs only while no country is selected, so an earlier choice survives a return
                // to the page.
                viewModel.SelectedCountry = viewModel.LstCountry.Find(o => o.dial_code == "+1");
            }
        }

        async void ViewModel_OnSendToXamlEvent(int value)
        {
            // Any other command value is ignored.
            if (value == (int)ConfigCommand.ResfreshPassword)
            {
                if (viewModel.IsLoginPhoneSelected)
                {
                    // WhenAny resumes when the first of the two 500 ms slides ends, while the
                    // other keeps running.
                    await Task.WhenAny(PhoneNumberView.TranslateTo(0, 0, AnimationTime), EmailView.TranslateTo(AppData.ScreenWidth, 0, AnimationTime));
                }
                else
                {
                    // The phone form leaves by the left edge, at minus one screen width, as the
                    // email form slides in to 0.
                    await Task.WhenAny(PhoneNumberView.TranslateTo(0 - AppData.ScreenWidth, 0, AnimationTime), EmailView.TranslateTo(0, 0, AnimationTime));
                }
            }
        }
    }
}
