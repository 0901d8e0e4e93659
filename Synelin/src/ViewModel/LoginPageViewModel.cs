/*
 * Backs the login screen, supporting email or phone sign-in with a password as well as Facebook,
 * Google and Apple sign-in. Each social provider hands its result to OnLoginCompleted, which asks
 * the user service whether the email is already registered. A known email goes straight to
 * LoginAPI in social mode, while an unknown one opens a popup whose submit handler calls LoginAPI
 * afterwards. Email or phone login runs validation first, then LoginAPI sends the request and
 * routes the result. An active account is saved into Settings and the modal closes; any other
 * status moves on to signup verification. AppData.LoginType is set by each command before its
 * login starts and is read later to build requests and store the login type.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.Command;
using Synelin.Data.User;
using Synelin.Dependencies;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Service.Abstractions.User;
using Synelin.Services;
using Synelin.View;
using Synelin.View.Home;
using Synelin.View.LoginSignup;
using Synelin.ViewModel.LoginSignup;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class LoginPageViewModel :
        NavigableViewModel,
        ILoginPageViewModel
    {
        // Variables.
        #region -- Variables --
        // Social Id.
        readonly IFacebookManager facebookManager;
        /// <summary>
        /// Static, so it is resolved once by the first instance built and then shared by later view
        /// models.
        /// </summary>
        public static IGoogleManager googleManager;
        static IAppleSignInService appleSignInService;

        private IUserService userService;

        /// <summary>
        /// Set once in the constructor and bound by the view to show or hide the Apple button.
        /// </summary>
        private bool _IsAppleSignInAvailable;
        public bool IsAppleSignInAvailable
        {
            get { return _IsAppleSignInAvailable; }
            set
            {
                if (_IsAppleSignInAvailable == value) return;
                _IsAppleSignInAvailable = value;
                OnPropertyChanged(nameof(IsAppleSignInAvailable));
            }
        }
        /// <summary>
        /// Label for the toggle button, naming the mode the user can switch to rather than the
        /// current one.
        /// </summary>
        String _lableLoginType = AppResources.EmailSignIn;
        public String ChangeLoginType
        {
            get { return _lableLoginType; }
            set
            {
                if (string.Equals(_lableLoginType, value, StringComparison.Ordinal)) return;
                _lableLoginType = value;
                OnPropertyChanged(nameof(ChangeLoginType));
            }
        }

        /// <summary>
        /// True for phone sign-in and false for email sign-in; it selects which field is validated
        /// and sent.
        /// </summary>
        bool _isLoginPhoneSelected = true;
        public bool IsLoginPhoneSelected
        {
            get { return _isLoginPhoneSelected; }
            set
            {
                if (_isLoginPhoneSelected == value) return;
                _isLoginPhoneSelected = value;
                // Raising a change for CmdChangeLoginType makes bindings fetch the command again,
                // which builds a new HDCommand on each read.
                OnPropertyChanged(nameof(CmdChangeLoginType));
                OnPropertyChanged(nameof(IsLoginPhoneSelected));
            }
        }

        string _TxtPhone = "";
        public String TxtPhone
        {
            get { return _TxtPhone; }
            set
            {
                if (string.Equals(_TxtPhone, value, StringComparison.Ordinal)) return;
                _TxtPhone = value;
                OnPropertyChanged(nameof(TxtPhone));
            }
        }

        string _TxtEmail = "";
        public String TxtEmail
        {
            get { return _TxtEmail; }
            set
            {
                if (string.Equals(_TxtEmail, value, StringComparison.Ordinal)) return;
                _TxtEmail = value;
                OnPropertyChanged(nameof(TxtEmail));
            }
        }

        string _TxtPassword = "";
        public String TxtPassword
        {
            get { return _TxtPassword; }
            set
            {
                if (string.Equals(_TxtPassword, value, StringComparison.Ordinal)) return;
                _TxtPassword = value;
                OnPropertyChanged(nameof(TxtPassword));
            }
        }

        bool _IsShowPassword = false;
        public bool IsShowPassword
        {
            get { return _IsShowPassword; }
            set
            {
                if (_IsShowPassword == value) return;
                _IsShowPassword = value;
                // Raised for the command as well, so bindings on CmdHideShowPwd re-read it along
                // with the flag.
                OnPropertyChanged(nameof(CmdHideShowPwd));

                OnPropertyChanged(nameof(IsShowPassword));
            }
        }

        /// <summary>
        /// Supplies the dial code for phone logins, so it must be set before a phone login request
        /// is built.
        /// </summary>
        CountryModel _selectedCountry;
        public CountryModel SelectedCountry
        {
            set
            {
                if (Equals(_selectedCountry, value)) return;
                _selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
            get
            {
                return _selectedCountry;
            }
        }

        List<CountryModel> _lstCountry;
        public List<CountryModel> LstCountry
        {
            set
            {
                // Compared through the property with Equals, which is reference equality for List,
                // so assigning the same list raises no change.
                if (Equals(LstCountry, value)) return;
                _lstCountry = value;
                OnPropertyChanged(nameof(LstCountry));
            }
            get
            {
                return _lstCountry;
            }
        }
        #endregion

        /// <summary>
        /// The constructor also clears the first-launch flag and resolves the platform services.
        /// Apple sign-in is shown only on iOS, and only when the service reports it can be used.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService,IUserService userService) : base(navigationService)
        {
            this.userService = userService;
            LstCountry = AppData.Countries;
            Settings.IsOpenFirstTime = false;
            facebookManager = DependencyService.Get<IFacebookManager>();
            // The static managers are fetched only while still null, so one resolved instance
            // serves every later login page.
            if (googleManager == null)
            {
                googleManager = DependencyService.Get<IGoogleManager>();

            }
            if (appleSignInService == null)
            {
                appleSignInService = DependencyService.Get<IAppleSignInService>();
            }
            IsAppleSignInAvailable = (AppData.platform == Platform.iOS && appleSignInService.IsAvailable);
        }

        public override void Dispose()
        {
        }

        #region -- Public properties --
        /// <summary>
        /// Each provider command records the login type before calling the provider, because
        /// OnLoginCompleted and the request builders read AppData.LoginType afterwards.
        /// </summary>
        public ICommandBase CmdFBLogin => new HDCommand(() =>
        {
            AppData.LoginType = LoginType.Facebook;
            facebookManager.Login(OnLoginCompleted);
        });

        public ICommandBase CmdGoogleLogin => new HDCommand(() =>
        {
            AppData.LoginType = LoginType.Google;
            googleManager.Login(OnLoginCompleted);
        });
        public ICommandBase CMDForgotPassword => new HDCommand(() =>
        {
            NavigationService.PushModelAsync<ForgotPasswordPageViewModel>();
        });
        public ICommandBase CmdSignUp => new HDCommand(() =>
        {
            NavigationService.PushModelAsync<SignupPageViewModel>();
        });
        public ICommandBase CmdBack => new HDCommand(() =>
        {
            NavigationService.PopModalAsync();
        });
        /// <summary>
        /// Marks the type as Email even in phone mode; LoginAPI with no argument validates the
        /// fields first.
        /// </summary>
        public ICommandBase CmdLogin => new HDCommand(() =>
        {
            AppData.LoginType = LoginType.Email;
            LoginAPI();
        });
        /// <summary>
        /// Flips between phone and email mode and updates the label to offer the other mode. It
        /// then signals the view with ResfreshPassword.
        /// </summary>
        public ICommandBase CmdChangeLoginType => new HDCommand((o) =>
        {
            IsLoginPhoneSelected = !IsLoginPhoneSelected;
            if (IsLoginPhoneSelected)
            {
                ChangeLoginType = AppResources.EmailSignIn;
            }
            else
            {
                ChangeLoginType = AppResources.MobileSignIn;
            }
            SendValueToXaml((int)ConfigCommand.ResfreshPassword);
        });
        public ICommandBase CmdHideShowPwd => new HDCommand(() =>
        {
            IsShowPassword = !IsShowPassword;
        });

        /// <summary>
        /// The Apple user id is kept in SecureStorage between sign-ins. If the id is new or has
        /// changed, the account's name and email are saved, with empty strings in place of nulls.
        /// If the id is unchanged, the saved values overwrite the account's fields.
        /// </summary>
        public ICommandBase CmdAppleLogin => new HDCommand(async () =>
        {
            AppData.LoginType = LoginType.Apple;
            var userId = await SecureStorage.GetAsync("AppleUserIdKey");
            SocialUser account = await appleSignInService.SignInAsync();
            // A null account ends the command silently, with no login and no message.
            if (account != null)
            {
                Settings.LoggedInKey = true;
                if (string.IsNullOrEmpty(userId) || userId != account.Id)
                {
                    await SecureStorage.SetAsync("AppleUserIdKey", account.Id);
                    await SecureStorage.SetAsync("AppleUserFirstName", String.IsNullOrEmpty(account.FirstName) ? "" : account.FirstName);
                    await SecureStorage.SetAsync("AppleUserLastName", String.IsNullOrEmpty(account.LastName) ? "" : account.LastName);
                    await SecureStorage.SetAsync("AppleUserEmail", String.IsNullOrEmpty(account.Email) ? "" : account.Email);
                }
                else
                {
                    account.FirstName = await SecureStorage.GetAsync("AppleUserFirstName");
                    account.LastName = await SecureStorage.GetAsync("AppleUserLastName");
                    account.Email = await SecureStorage.GetAsync("AppleUserEmail");
                }
             
                // The message argument is not read by OnLoginCompleted.
                OnLoginCompleted(account, "Not found");
            }

        });
        #endregion

        #region -- Private helpers --
        /// <summary>
        /// Holds the social account between the existence check, the popup and
        /// GetSocialLoginRequest.
        /// </summary>
        SocialUser socialUser;
        /// <summary>
        /// async void, so callers cannot await it, and a null user is ignored. The registration
        /// check is keyed on the social email only.
        /// </summary>
        async void OnLoginCompleted(SocialUser user, string message)
        {
            if (user != null)
            {
                socialUser = user;
                try
                {
                    UserDialogs.Instance.ShowLoading(CommonMessage.Loading_Msg, MaskType.Black);

                    var existUser = await userService.CheckUserExist(new UserExistRequestModel
                    {
                        email = socialUser.Email
                    });

                    // A null or failed response shows the server message when one exists and the
                    // generic error otherwise.
                    if (existUser != null && existUser.status)
                    {
                        if (existUser.data.isUserExist)
                        {
                            // The registered mobile number is copied onto the account, because
                            // GetSocialLoginRequest sends PhoneNumber as both deviceNo and
                            // mobileNo.
                            socialUser.PhoneNumber = existUser.data.mobileNo;
                            LoginAPI(true);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            // An unknown email asks for the user's extra details in a popup; its
                            // submit event resumes the flow in Model_OnSubmitClicked.
                            ExLoginViewPopupModel popupModel = new ExLoginViewPopupModel(socialUser);
                            ExLoginViewPopup popup = new ExLoginViewPopup(popupModel);

                            popupModel.OnSubmitClicked += Model_OnSubmitClicked;

                            PopupNavigation.PushAsync(popup);
                        }
                    }
                    else
                    {
                        NavigationService.ShowToast(existUser?.message ?? CommonMessage.Common_Error_Msg);
                    }
                   
                }
                catch (Exception)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }finally
                {
                    // Runs on success, failure and exception alike, so the overlay shown above is
                    // always dismissed.
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// A cancel signs the user out of Facebook or Google, chosen by AppData.LoginType. A submit
        /// keeps the account returned by the popup and logs in without field validation.
        /// </summary>
        private void Model_OnSubmitClicked(SocialUser socialUser, bool isCanceled)
        {
            if (isCanceled)
            {
                if (AppData.LoginType == LoginType.Facebook)
                {
                    facebookManager.Logout();
                }
                else if (AppData.LoginType == LoginType.Google)
                {
                    googleManager.Logout();
                }
            }
            else
            {
                this.socialUser = socialUser;
                LoginAPI(true);
            }
        }

        /// <summary>
        /// IsGoogleFBuser chooses the social request and skips form validation; any social account,
        /// Apple included, arrives with true. No network shows a popup and returns before the
        /// loading overlay appears.
        /// </summary>
        public async void LoginAPI(bool IsGoogleFBuser = false)
        {
            if (!IsGoogleFBuser)
            {
                var valid = IsValidForLogin();
                if (!valid)
                    return;
            }

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }


            // The using block closes the loading overlay on every path, including the early
            // returns and the catch.
            using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg, null, null, true, MaskType.Black))
            {
                try
                {
                    LoginModel model = null;

                    if (IsGoogleFBuser)
                    {
                        model = await userService.SocialLogin(GetSocialLoginRequest());
                    }
                    else
                    {
                        model = await userService.Login(GetLoginRequest());

                    }
                    
                    // A null model gets a generic toast, while a false status shows the server's
                    // own message in a dialog.
                    if (model == null)
                    {
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                        return;
                    }

                    if (!model.status)
                    {
                        NavigationService.ShowMessage("", model.message, CommonMessage.CommonAcceptButton);
                        return;
                    }

                    // Only reached after a successful response, so the stored login type is never
                    // one that failed.
                    Settings.LoginType = AppData.LoginType;

                    // Compared after lowercasing both sides, so "ACTIVE" and "active" match the
                    // localized Active text alike.
                    if (model.data.userStatus.ToLower() == AppResources.Active.ToLower())
                    {
                        Settings.LoggedUserType = LoggedUserType.LoggedUser;
                        Settings.LoggedDetail = model.data;
                        Settings.IsLogged = true;
                        // The tab index is switched to Home and the login change is broadcast
                        // before the modal is popped.
                        LocalEvent.ChangedTabIndex(SideMenuOption.Home);
                        MessagingCenter.Send("MyApp", NotificarionCenter.UserLoginChanged, SideMenuOption.Home);

                        NavigationService.PopModalAsync();
                    }
                    else
                    {
                        // The mode is passed to the verification page through its static property,
                        // set before the push so it is ready when that page starts.
                        SignupVerificationPageViewModel.IsLoginPhoneSelected = IsLoginPhoneSelected;
                        NavigationService.PushModelAsync<SignupVerificationPageViewModel>(model.data);
                    }
                    
                
                }
                catch (Exception)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }


        }
        #endregion PRIVATE

        #region Check valid
        /// <summary>
        /// In phone mode the email is empty and the phone is the dial code without "+", then a
        /// space and the typed number. For example, dial code "+91" and phone "9876543210" give "91
        /// 9876543210". In email mode the phone is empty and the email is trimmed. The password is
        /// trimmed, and the guest user id comes from the stored login details.
        /// </summary>
        public LoginRequestModel GetLoginRequest()
        {
            return new LoginRequestModel
            {
                email = IsLoginPhoneSelected ? "" : TxtEmail.Trim(),
                phone = IsLoginPhoneSelected ? $"{SelectedCountry.dial_code.Replace("+", "")} {TxtPhone}" : "",
                pswd = TxtPassword.Trim(),
                imei1 = "",
                imei2 = "",
                deviceNo = "",
                latPos = AppData.Location_Lat.ToString(),
                longPos = AppData.Location_Long.ToString(),
                deviceToken = AppData.DeviceToken,
                deviceType = AppData.DeviceType,
                guestUserId = Settings.LoggedDetail.userID
            };
        }
        /// <summary>
        /// Built from the saved socialUser, whose email is trimmed, so Email must not be null. Any
        /// login type other than Facebook is sent as "Google", and the request is always flagged
        /// with isGuestId.
        /// </summary>
        public SocialLoginRequestModel GetSocialLoginRequest()
        {
            return new SocialLoginRequestModel
            {
                accountId = socialUser.Id,
                firstName = socialUser.FirstName,
                lastName = socialUser.LastName,
                email = socialUser.Email.Trim(),

                imei1 = "",
                imei2 = "",
                deviceNo = socialUser.PhoneNumber,
                loginType = AppData.LoginType == LoginType.Facebook ? "Facebook" : "Google",
                latPos = AppData.Location_Lat.ToString(),
                longPos = AppData.Location_Long.ToString(),
                deviceToken = AppData.DeviceToken,
                deviceType = AppData.DeviceType,
                guestUserId = Settings.LoggedDetail.userID,
                isGuestId = true,
                mobileNo = socialUser.PhoneNumber
            };
        }


        /// <summary>
        /// Gathers every error before showing them together. Only the field for the current mode is
        /// checked, with empty taking priority over malformed, and the password is checked only for
        /// emptiness. For example, phone mode with a blank number and blank password collects two
        /// messages. The method returns true only when nothing was collected.
        /// </summary>
        public bool IsValidForLogin()
        {
            List<string> lstValidateField = new List<string>();

            if (IsLoginPhoneSelected)
            {
                if (string.IsNullOrEmpty(TxtPhone.Trim()))
                {
                    lstValidateField.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPhoneNumber"));
                }
                else if (!Validation.IsValidate(TxtPhone.Trim(), Validation.VALIDATION_PHONE_NUMBER))
                {
                    lstValidateField.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.InvalidPhoneNumber"));
                }
            }
            else
            {

                if (string.IsNullOrEmpty(TxtEmail.Trim()))
                {
                    lstValidateField.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.EmptyEmail"));
                }
                else if (!Validation.IsValidate(TxtEmail.Trim(), Validation.VALIDATION_EMAIL))
                {
                    lstValidateField.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.WrongEmail"));
                }
            }




            if (string.IsNullOrEmpty(TxtPassword.Trim()))
            {
                lstValidateField.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPassword"));
            }


            // All collected messages are combined by GetErrorMessage into one dialog, and nothing
            // is shown when the list is empty.
            if (lstValidateField.Count != 0)
            {
                NavigationService.ShowMessage("", AppData.GetErrorMessage(lstValidateField), CommonMessage.CommonAcceptButton);
            }
            return lstValidateField.Count == 0;
        }
        #endregion
    }
}
