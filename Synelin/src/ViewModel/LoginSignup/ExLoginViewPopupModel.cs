/*
 * Popup that finishes a social sign-in. The constructor prefills from the SocialUser and shows the
 * e-mail box only when none came with it. Submit validates the fields, writes the e-mail and the
 * formatted phone into that same SocialUser, closes the popup and raises OnSubmitClicked with
 * false. Close raises it with true.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.User;
using Synelin.Helpers;

namespace Synelin.ViewModel.LoginSignup
{
    /// <summary>
    /// Completes a social sign-in for an account that the backend does not know: asks for the
    /// phone number, and for the e-mail when the provider gave none.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ExLoginViewPopupModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The instance passed in is filled in and handed back through OnSubmitClicked, not a copy.
        /// </summary>
        readonly SocialUser user;
        readonly INavigationService navigationService = new Navigation.NavigationService();

        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void SubmitEvent(SocialUser user, bool isCanceled);
        public event SubmitEvent OnSubmitClicked;

        public ExLoginViewPopupModel(SocialUser user)
        {
            this.user = user;
            TxtEmail = user.Email ?? "";
            // When the provider sent an e-mail the box stays hidden, and that address is kept
            // without being checked.
            IsShowEmail = string.IsNullOrEmpty(user.Email);
            // A missing first or last name leaves no stray space; for example ' Lee' trims to
            // 'Lee'.
            LblTitle = $"{user.FirstName} {user.LastName}".Trim();
        }

        public string LblTitle { get; set; }
        public bool IsShowEmail { get; set; }
        public string TxtEmail { get; set; }
        public string TxtPhone { get; set; } = "";
        public List<CountryModel> LstCountry { get; } = AppData.Countries;
        public CountryModel SelectedCountry { get; set; }

        /// <summary>
        /// The phone goes on as the log-in form sends it: dial code without the plus, a space,
        /// then the number.
        /// </summary>
        public ICommandBase CmdSubmit => new HDCommand(async () =>
        {
            // All failures are gathered into one message, and for each field only the first of
            // empty or malformed is reported.
            var errors = new List<string>();
            if (IsShowEmail && string.IsNullOrEmpty(TxtEmail.Trim()))
                errors.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.EmptyEmail"));
            else if (IsShowEmail && !Validation.IsValidate(TxtEmail.Trim(), Validation.VALIDATION_EMAIL))
                errors.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.WrongEmail"));
            if (string.IsNullOrEmpty(TxtPhone.Trim()))
                errors.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPhoneNumber"));
            else if (!Validation.IsValidate(TxtPhone.Trim(), Validation.VALIDATION_PHONE_NUMBER))
                errors.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.InvalidPhoneNumber"));
            if (errors.Count != 0)
            {
                navigationService.ShowMessage("", AppData.GetErrorMessage(errors), CommonMessage.CommonAcceptButton);
                return;
            }

            user.Email = TxtEmail.Trim();
            // For example, dial code '+44' and number '7700900123' become '44 7700900123'.
            user.PhoneNumber = $"{SelectedCountry.dial_code.Replace("+", "")} {TxtPhone.Trim()}";
            await PopupNavigation.Instance.PopAsync();
            // The popup is already closed when listeners run.
            OnSubmitClicked?.Invoke(user, false);
        });

        public ICommandBase CmdClose => new HDCommand(async () =>
        {
            await PopupNavigation.Instance.PopAsync();
            OnSubmitClicked?.Invoke(user, true);
        });
    }
}
