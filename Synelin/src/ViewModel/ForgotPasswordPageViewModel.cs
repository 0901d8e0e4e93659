/*
 * Drives a forgot-password form that takes either a phone number or an email, and
 * CmdChangeLoginType switches between the two. CmdSend runs ForgotPasswordAPI, which validates
 * only the active field, checks the network and sends a request built by GetForgotPasswordRequest
 * under a loading dialog. On success, it opens the verification page modally and passes it the
 * service's reply. Phone mode is the default, with the country whose dial code is +1 preselected.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.Command;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Service.Abstractions.User;

namespace Synelin.ViewModel
{
    public class ForgotPasswordPageViewModel : NavigableViewModel, IForgotPasswordPageViewModel
    {
        #region Variables and Properteis 

        private IUserService userService;
        private string txtEmail = "";
        private string txtPhoneNumber = "";
        /// <summary>
        /// Phone mode is the starting mode, and the two initial texts below match it: the link
        /// offers email, and the subtitle is the mobile note.
        /// </summary>
        private bool isLoginPhoneSelected = true;
        string changeLoginType = AppResources.ForgotUsingEmail;
        string subTitle = AppResources.ForgotUsingMobileNote;
        CountryModel selectedCountry;
        List<CountryModel> lstCountry;



        public string TxtEmail
        {
            get => txtEmail;
            set
            {
                if (String.Equals(txtEmail, value, StringComparison.Ordinal)) return;
                txtEmail = value;
                OnPropertyChanged(nameof(TxtEmail));
            }
        }

        public string TxtPhoneNumber
        {
            get => txtPhoneNumber;
            set
            {
                if (String.Equals(txtPhoneNumber, value, StringComparison.Ordinal)) return;
                txtPhoneNumber = value;
                OnPropertyChanged(nameof(TxtPhoneNumber));
            }
        }

        public string ChangeLoginType
        {
            get => changeLoginType;
            set
            {
                if (String.Equals(changeLoginType, value, StringComparison.Ordinal)) return;
                changeLoginType = value;
                OnPropertyChanged(nameof(ChangeLoginType));
            }
        }

        public string SubTitle
        {
            get => subTitle;
            set
            {
                if (String.Equals(subTitle, value, StringComparison.Ordinal)) return;
                subTitle = value;
                OnPropertyChanged(nameof(SubTitle));
            }
        }

        public bool IsLoginPhoneSelected
        {
            get => isLoginPhoneSelected;
            set
            {
                if (isLoginPhoneSelected == value) return;
                isLoginPhoneSelected = value;
                // Also raises change for CmdChangeLoginType, so the binding fetches that command
                // again.
                OnPropertyChanged(nameof(CmdChangeLoginType));
                OnPropertyChanged(nameof(IsLoginPhoneSelected));
            }
        }

        public CountryModel SelectedCountry
        {
            get => selectedCountry;
            set
            {
                if (object.Equals(selectedCountry, value)) return;
                selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }


        }
        public List<CountryModel> LstCountry
        {
            get => lstCountry;
            set
            {
                if (object.Equals(lstCountry, value)) return;
                lstCountry = value;
                OnPropertyChanged(nameof(LstCountry));
            }
        }
        #endregion

        #region Constructor

        public ForgotPasswordPageViewModel(INavigationService navigationService, IUserService userService) : base(navigationService)
        {
            this.userService = userService;
            // Find returns null when no country has dial code "+1", which leaves no country
            // selected.
            LstCountry = AppData.Countries;
            SelectedCountry = LstCountry.Find(o => o.dial_code == "+1");
        }

        #endregion

        #region ICommands 

        public ICommandBase CMDBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The page is closed by popping the modal stack.
                    NavigationService.PopModalAsync();
                });
            }
        }
        public ICommandBase CmdSend
        {
            get
            {
                return new HDCommand(() =>
                {
                    ForgotPasswordAPI();
                });
            }
        }

        public ICommandBase CmdChangeLoginType
        {
            get
            {
                return new HDCommand((o) =>
                {
                    // The flag is flipped first, so the branch below sets the texts for the new
                    // mode: the link offers the other mode, and the subtitle describes the current
                    // one.
                    IsLoginPhoneSelected = !IsLoginPhoneSelected;

                    if (IsLoginPhoneSelected)
                    {
                        ChangeLoginType = AppResources.ForgotUsingEmail;
                        SubTitle = AppResources.ForgotUsingMobileNote;
                    }

                    else
                    {
                        ChangeLoginType = AppResources.ForgotUsingMobile;
                        SubTitle = AppResources.ForgotUsingEmailNote;
                    }
                    // Tells the view through the ResfreshPassword option that the mode has
                    // changed.
                    SendValueToXaml((int)ConfigCommand.ResfreshPassword);
                });
            }
        }

        #endregion

        #region ServiceCalls
        public async void ForgotPasswordAPI()
        {
            // Validation runs before the network check, so an invalid form shows its message and
            // sends nothing, even offline.
            if (!IsValidForForgetPassword())
                return;

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            // The using block disposes the loading dialog on exit, so the early returns and the
            // catch all close it.
            using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg, null, null, true))
            {

                try
                {
                    var ForgotPasswordResponse = await userService.ForgetPassword(GetForgotPasswordRequest());
                    if (ForgotPasswordResponse == null)
                    {
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                        return;
                    }
                    if (!ForgotPasswordResponse.status)
                    {
                        // A rejected request shows the server's message in a dialog, not in a
                        // toast.
                        NavigationService.ShowMessage("", ForgotPasswordResponse.message, CommonMessage.CommonAcceptButton);
                        return;
                    }
                    // The static flag is set before the push, so the verification page knows
                    // whether the code went to a phone or to an email.
                    SignupVerificationPageViewModel.IsLoginPhoneSelected = IsLoginPhoneSelected;
                    NavigationService.PushModelAsync<SignupVerificationPageViewModel>(ForgotPasswordResponse);

                }
                catch (Exception ex)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }
        }

        public ForgetPasswordRequestModel GetForgotPasswordRequest()
        {
            // Only the active field is filled and the other is null. A phone is sent as the dial
            // code without "+", a space, then the number: "+1" and "5551234" give "1 5551234".
            // SelectedCountry must not be null in phone mode.
            return new ForgetPasswordRequestModel()
            {
                email = IsLoginPhoneSelected == true ? null : TxtEmail.Trim(),
                phone = (IsLoginPhoneSelected == true) ? string.Format("{0} {1}", SelectedCountry.dial_code.Replace("+", ""), TxtPhoneNumber) : null,
                imei1 = "",
                imei2 = "",
                deviceNo = "",
                latPos = AppData.Location_Lat.ToString(),
                longPos = AppData.Location_Long.ToString(),
                deviceToken = AppData.DeviceToken,
                deviceType = AppData.DeviceType
            };
        }

        public bool IsValidForForgetPassword()
        {
            List<string> validation = new List<string>();
            if (IsLoginPhoneSelected)
            {
                // Only the active mode's field is checked, and each mode adds at most one message:
                // the empty check comes first, and the format check runs only if the field is not
                // empty.
                if (string.IsNullOrEmpty(TxtPhoneNumber.Trim()))
                    validation.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPhoneNumber"));
                else if (!Validation.IsValidate(TxtPhoneNumber.Trim(), Validation.VALIDATION_PHONE_NUMBER))
                    validation.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.InvalidPhoneNumber"));

            }
            else
            {
                if (string.IsNullOrEmpty(TxtEmail.Trim()))
                    validation.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.EmptyEmail"));
                else if (!Validation.IsValidate(TxtEmail.Trim(), Validation.VALIDATION_EMAIL))
                    validation.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.WrongEmail"));
            }

            // AppData.GetErrorMessage joins the messages into one dialog; the method returns true
            // only when no message was added.
            if (validation.Count != 0)
                NavigationService.ShowMessage("", AppData.GetErrorMessage(validation), CommonMessage.CommonAcceptButton);

            return validation.Count == 0;
        }
        #endregion




    }
}
