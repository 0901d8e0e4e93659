using System;
using Synelin.Base;
using Synelin.Data.Base;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LoginSignup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignupPage : ContentPageBase<SignupPageViewModel>
	{
		SignupPageViewModel viewModel;
        public SignupPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
            TxtFirstName.Entry.ReturnType = ReturnType.Next;
            TxtLastName.Entry.ReturnType = ReturnType.Next;
            TxtPhone.ReturnType = ReturnType.Next;
            TxtEmail.Entry.ReturnType = ReturnType.Next;
            // Password is last, so it shows Done and its handler only drops focus.
            TxtPassword.ReturnType = ReturnType.Done;
            TxtFirstName.Entry.Completed += TxtFirstName_Completed1;
            TxtLastName.Entry.Completed += TxtLastName_Completed1;
            TxtPhone.Completed += TxtPhone_Completed1;
            TxtEmail.Entry.Completed += TxtEmail_Completed1;
            TxtPassword.Completed += TxtPassword_Completed1;
            TxtFirstName.Entry.Focus();
		}

        /// <summary>
        /// Each Completed handler moves focus one field along, so pressing Next walks first name,
        /// last name, phone, e-mail, password.
        /// </summary>
        private void TxtFirstName_Completed1(object sender, EventArgs e)
        {
            TxtFirstName.Entry.Unfocus();
            TxtLastName.Entry.Focus();
        }
        private void TxtLastName_Completed1(object sender, EventArgs e)
        {
            TxtLastName.Entry.Unfocus();
			TxtPhone.Focus();
        }
        private void TxtPhone_Completed1(object sender, EventArgs e)
        {
            TxtPhone.Unfocus();
			TxtEmail.Entry.Focus();
        }
        private void TxtEmail_Completed1(object sender, EventArgs e)
        {
            TxtEmail.Entry.Unfocus();
			TxtPassword.Focus();
        }
        private void TxtPassword_Completed1(object sender, EventArgs e)
        {
            TxtPassword.Unfocus();
        }

        public override void Dispose()
        {
        }
        protected override void OnAppearing()
		{
			base.OnAppearing();
            AppData.SyncCurrentLocation();
			if (viewModel == null)
            {
                // The view model is taken from BindingContext once and cached; if that context is
                // not a SignupPageViewModel, viewModel stays null and the next line throws.
                viewModel = BindingContext as SignupPageViewModel;
			}
            if (viewModel.SelectedCountry == null)
			{
				// Only fills a blank selection, so a country the user already picked survives the
				// page reappearing. Find returns null when no country has dial code "+1", leaving
				// the selection empty.
				viewModel.SelectedCountry = viewModel.LstCountry.Find(o => o.dial_code == "+1");
			}
		}
	}
}
