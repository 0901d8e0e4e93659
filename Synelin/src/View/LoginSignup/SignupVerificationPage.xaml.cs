/*
 * Code-behind for a four-box verification code screen bound to SignupVerificationPageViewModel. It
 * hides the navigation bar and moves keyboard focus between the boxes TxtOtp1 to TxtOtp4 as
 * characters are typed or deleted, so the code can be entered in one run.
 */
using Synelin.Base;
using Synelin.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LoginSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupVerificationPage : ContentPageBase<SignupVerificationPageViewModel>
    {
        public SignupVerificationPage ()
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);
        }

		#region ON/OFF EVENTHANDLER

		/// <summary>
		/// Shared by the four boxes; the sender is compared against each box to find its
		/// neighbours.
		/// </summary>
		private void OTP_TextChanged(object sender, TextChangedEventArgs e)
		{
            // One character moves focus forward, and the last box releases focus instead.
            if (((Entry)sender).Text.Length == 1)
            {
                if ((Entry)sender == TxtOtp1)
                    TxtOtp2.Focus();
                else if ((Entry)sender == TxtOtp2)
                    TxtOtp3.Focus();
                else if ((Entry)sender == TxtOtp3)
                    TxtOtp4.Focus();
                else if ((Entry)sender == TxtOtp4)
                    TxtOtp4.Unfocus();
            }
            else if (((Entry)sender).Text.Length == 0)
            {
                // An emptied box sends focus back one; TxtOtp1 has no earlier box, so it keeps
                // focus.
                if ((Entry)sender == TxtOtp4)
                    TxtOtp3.Focus();
                else if ((Entry)sender == TxtOtp3)
                    TxtOtp2.Focus();
                else if ((Entry)sender == TxtOtp2)
                    TxtOtp1.Focus();
            }
		}

        #endregion

        #region OVERRIDE METHODS

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        #endregion

        #region IDISPOSABLE

        public override void Dispose()
        {
        }

        #endregion
    }
}
