/*
 * Backs the sign-up screen. It binds the form fields and a country list, validates them, and
 * registers the user through IUserService, either by email or through a Facebook, Google or Apple
 * account. The social path runs from a provider login to OnLoginCompleted, which checks by email
 * whether the account exists. It then calls SignUpAPi(true) directly, or first shows a popup whose
 * submit event reaches Model_OnSubmitClicked. The socialUser field and AppData.LoginType are
 * shared state: each command sets LoginType before its flow starts, and socialUser must be set
 * before SignUpAPi(true) builds its request from it.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Services;
using Synelin.Service.Abstractions.User;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Synelin.ViewModel
{
    public class SignupPageViewModel : NavigableViewModel, ISignupPageviewModel
    {
        /// <summary>
        /// Backing fields start as empty strings rather than null, so the Trim calls in validation
        /// and request building work on a form the user has not touched.
        /// </summary>
        string firstName = "";
        string lastName = "";
        string phoneNumber = "";
        string email = "";
        string password = "";
        /// <summary>
        /// Stays false except on iOS when the Apple service reports it is available; the
        /// constructor sets it.
        /// </summary>
        private bool _isAppleSignInAvailable = false;
        public bool IsAppleSignInAvailable
        {
            get => _isAppleSignInAvailable;
            set
            {
                if (_isAppleSignInAvailable == value)
                    return;

                _isAppleSignInAvailable = value;
                OnPropertyChanged(nameof(IsAppleSignInAvailable));
            }
        }

        readonly IFacebookManager facebookManager;
        readonly IGoogleManager googleManager;
        IUserService userService;
        /// <summary>
        /// Static, so the Apple service is resolved once and shared by every instance of this view
        /// model.
        /// </summary>
        static IAppleSignInService appleSignInService;

        bool _isShowPassword;
        public bool IsShowPassword
        {
            get { return _isShowPassword; }
            set
            {
                if (_isShowPassword == value)
                    return;

                _isShowPassword = value;
                // Also raises a change for CmdHideShowPwd; its getter builds a fresh command on
                // each read, so bindings re-read it when the password visibility flips.
                OnPropertyChanged(nameof(CmdHideShowPwd));
                OnPropertyChanged(nameof(IsShowPassword));
            }
        }

        public string FirstName
        {
            get { return firstName; }
            set
            {
                // Ordinal comparison skips the change notification when the same text is assigned
                // again, which avoids redundant binding updates.
                if (string.Equals(firstName, value, StringComparison.Ordinal))
                    return;

                firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        public string LastName
        {
            get { return lastName; }
            set
            {
                if (string.Equals(lastName, value, StringComparison.Ordinal))
                    return;

                lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                if (string.Equals(phoneNumber, value, StringComparison.Ordinal))
                    return;

                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }
        public string Email
        {
            get { return email; }
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                    return;

                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal))
                    return;

                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        CountryModel _SelectedCountry;
        public CountryModel SelectedCountry
        {
            get { return _SelectedCountry; }
            set
            {
                if (Equals(_SelectedCountry, value))
                    return;

                _SelectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        List<CountryModel> _LstCountry;
        public List<CountryModel> LstCountry
        {
            get { return _LstCountry; }
            set
            {
                // Compares through the property getter, which returns the same field, so assigning
                // the list it already holds raises no notification.
                if (Equals(LstCountry, value))
                    return;

                _LstCountry = value;
                OnPropertyChanged(nameof(LstCountry));
            }
        }

        public SignupPageViewModel(INavigationService navigationService, IUserService userService) : base(navigationService)
        {
            this.userService = userService;
            facebookManager = DependencyService.Get<IFacebookManager>();
            googleManager = DependencyService.Get<IGoogleManager>();

            // Defaults the country to the first entry whose dial_code is "+1". If no entry
            // matches, Find returns null and SelectedCountry stays null.
            LstCountry = AppData.Countries;
            if (SelectedCountry == null)
                SelectedCountry = LstCountry.Find(o => o.dial_code == "+1");

            // Resolves the service only for the first instance; later instances reuse the static
            // reference.
            if (appleSignInService == null)
            {
                appleSignInService = DependencyService.Get<IAppleSignInService>();
            }
            IsAppleSignInAvailable = AppData.platform == Platform.iOS && appleSignInService.IsAvailable;
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Each command getter returns a new HDCommand on every read. The social login commands set
        /// AppData.LoginType before calling the provider, because later steps read it to choose a
        /// logout or to store it in Settings.
        /// </summary>
        public ICommandBase CmdFBLogin
        {
            get
            {
                return new HDCommand(() =>
                {
                    AppData.LoginType = LoginType.Facebook;
                    facebookManager.Login(OnLoginCompleted);
                });
            }
        }

        public ICommandBase CmdGoogleLogin
        {
            get
            {
                return new HDCommand(() =>
                {
                    AppData.LoginType = LoginType.Google;
                    googleManager.Login(OnLoginCompleted);
                });
            }
        }

        public ICommandBase CmdHideShowPwd
        {
            get
            {
                return new HDCommand(() =>
                {
                    IsShowPassword = !IsShowPassword;
                });
            }
        }

        public ICommandBase CmdSignup
        {
            get
            {
                return new HDCommand(() =>
                {
                    AppData.LoginType = LoginType.Email;
                    SignUpAPi();
                });
            }
        }

        public ICommandBase CmdBack
        {
            get
            {
                return new
                    HDCommand(() =>
                    {
                        NavigationService.PopModalAsync();
                    });
            }
        }
        /// <summary>
        /// Does the same as CmdBack and closes the current modal page.
        /// </summary>
        public ICommandBase CMDLogin
        {
            get
            {
                return new HDCommand(() =>
                {
                    NavigationService.PopModalAsync();
                });
            }
        }

        public ICommandBase CmdAppleLogin
        {
            get
            {
                return new HDCommand(async () => {
                    AppData.LoginType = LoginType.Apple;
                    // Reads the Apple user id saved by an earlier sign-in. A null or empty value
                    // means nothing has been stored yet.
                    var userId = await SecureStorage.GetAsync("AppleUserIdKey");
                    var account = await appleSignInService.SignInAsync();
                    // A null account ends the command without feedback.
                    if(account != null) {
                        Settings.LoggedInKey = true;

                        // On a first sign-in, or when a different Apple id signs in, saves the id
                        // with the returned name and email, replacing null values with empty
                        // strings.
                        if (string.IsNullOrEmpty(userId) || userId != account.Id) {
                            await SecureStorage.SetAsync("AppleUserIdKey", account.Id);
                            await SecureStorage.SetAsync("AppleUserFirstName", string.IsNullOrEmpty(account.FirstName) ? "" : account.FirstName);
                            await SecureStorage.SetAsync("AppleUserLastName", string.IsNullOrEmpty(account.LastName) ? "" : account.LastName);
                            await SecureStorage.SetAsync("AppleUserEmail", string.IsNullOrEmpty(account.Email) ? "" : account.Email);

                        } else {
                            // When the same id signs in again, the name and email come from
                            // storage instead of from the returned account.
                            account.FirstName = await SecureStorage.GetAsync("AppleUserFirstName");
                            account.LastName = await SecureStorage.GetAsync("AppleUserLastName");
                            account.Email = await SecureStorage.GetAsync("AppleUserEmail");

                        }

                        OnLoginCompleted(account, "Not found");
                    }
                });
            }
        }

        /// <summary>
        /// Holds the social account being registered. OnLoginCompleted sets it, and so does the
        /// popup submit handler; GetSocialLoginRequest reads it.
        /// </summary>
        SocialUser socialUser;
        /// <summary>
        /// Callback shared by all three social providers. A null user returns without any message.
        /// </summary>
        async void OnLoginCompleted(SocialUser user, string message)
        {
            if (user != null)
            {
                socialUser = user;
                try
                {
                    UserDialogs.Instance.ShowLoading(CommonMessage.Loading_Msg, MaskType.Black);
                    // The existence check uses only the account's email.
                    UserExistModel model = await userService.CheckUserExist(new UserExistRequestModel()
                    {
                        email = socialUser.Email
                    });

                    if (model != null && model.status)
                    {
                        // For an existing user, the stored mobile number is copied onto the social
                        // account before the social login call. The return inside try still runs
                        // the finally block, so the loading dialog is hidden.
                        if (model.data.isUserExist)
                        {
                            socialUser.PhoneNumber = model.data.mobileNo;
                            SignUpAPi(true);
                            return;
                        }
                        else
                        {
                            // For a new user, the loading dialog is hidden before the popup opens.
                            // The flow then continues only when the popup raises OnSubmitClicked.
                            UserDialogs.Instance.HideLoading();
                            var popupModel = new LoginSignup.ExLoginViewPopupModel(socialUser);
                            var popupView = new View.LoginSignup.ExLoginViewPopup(popupModel);
                            popupModel.OnSubmitClicked += Model_OnSubmitClicked;
                            Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(popupView);
                        }
                    }
                    // A null model or a false status ends the flow silently, apart from hiding the
                    // loading dialog.
                    return;
                }
                catch (Exception ex)
                { }
                finally { UserDialogs.Instance.HideLoading(); }
            }
        }

        /// <summary>
        /// When the popup is canceled, the provider named by AppData.LoginType is signed out.
        /// Facebook and Google have branches; any other login type returns without a logout.
        /// </summary>
        private void Model_OnSubmitClicked(SocialUser socialUser, bool isCanceled)
        {
            if (isCanceled)
            {
                if (AppData.LoginType == LoginType.Facebook)
                    facebookManager.Logout();
                else if (AppData.LoginType == LoginType.Google)
                    googleManager.Logout();
                return;
            }
            else
            {
                // Replaces the stored account with the one the popup returns, which may carry
                // details the user entered there.
                this.socialUser = socialUser;
                SignUpAPi(true);
            }
        }

        /// <summary>
        /// The flag chooses between the social login request and the email sign-up request. Form
        /// validation runs only for the email path, because a social request takes its data from
        /// socialUser and not from the form fields.
        /// </summary>
        public async void SignUpAPi(bool IsGoogleFBuser = false)
        {
            if (!IsGoogleFBuser)
            {
                if (!IsValidForSignUp())
                    return;
            }

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            LoginModel model = null;
            // The using block hides the loading dialog on every exit, including after an
            // exception.
            using (var loading = UserDialogs.Instance.Loading(CommonMessage.Loading_Msg, null, null, true, MaskType.Black))
            {
                try
                {
                    if (IsGoogleFBuser)
                        model = await userService.SocialLogin(GetSocialLoginRequest());
                    else
                        model = await userService.SignUp(GetSignupRequest());

                    if (model == null)
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                    else if (!model.status)
                        NavigationService.ShowMessage("", model.message, CommonMessage.CommonAcceptButton);
                    else
                    {
                        // A successful social login stores the login type, the user type and the
                        // returned details, marks the session as logged in, and broadcasts the
                        // login change. It then pops three modal pages in turn.
                        if (IsGoogleFBuser)
                        {
                            Settings.LoginType = AppData.LoginType;
                            Settings.LoggedUserType = LoggedUserType.LoggedUser;
                            Settings.LoggedDetail = model.data;
                            Settings.IsLogged = true;
                            MessagingCenter.Send("MyApp", NotificarionCenter.UserLoginChanged, View.Home.SideMenuOption.MyAccount);
                            NavigationService.PopModalAsync();
                            NavigationService.PopModalAsync();
                            NavigationService.PopModalAsync();
                        }
                        else
                        {
                            // The email path resets the verification page's static
                            // IsLoginPhoneSelected before pushing that page with the returned
                            // data.
                            SignupVerificationPageViewModel.IsLoginPhoneSelected = null;
                            NavigationService.PushModelAsync<SignupVerificationPageViewModel>(model.data);
                        }
                    }
                }
                catch (Exception ex)
                {
                    NavigationService.ShowMessage("Signup Exception: ", ex.ToString(), CommonMessage.CommonAcceptButton);
                }
            }
        }
        /// <summary>
        /// Builds the email sign-up payload from the form. The mobile number joins the dial code,
        /// without its plus sign, to the typed number with a space; for example, dial_code "+1" and
        /// PhoneNumber "5550100" give "1 5550100". The password is sent untrimmed, and latitude and
        /// longitude are turned into strings by concatenating an empty string.
        /// </summary>
        public UserRequestModel GetSignupRequest()
        {
            return new UserRequestModel()
            {
                id = 0,
                firstName = FirstName.Trim(),
                lastName = LastName.Trim(),
                email = Email.Trim(),
                mobileNo = $"{SelectedCountry.dial_code.Replace("+", "")} {PhoneNumber}",
                pswd = Password,
                profilePic = "",
                imei1 = "",
                imei2 = "",
                deviceNo = "",
                latPos = AppData.Location_Lat + "",
                longPos = AppData.Location_Long + "",
                deviceToken = AppData.DeviceToken,
                deviceType = AppData.DeviceType,
            };
        }
        /// <summary>
        /// Builds the social login payload from socialUser. It sends the phone number as both
        /// mobileNo and deviceNo, and takes guestUserId from the details currently held in
        /// Settings.LoggedDetail; a successful login later overwrites those details.
        /// </summary>
        public SocialLoginRequestModel GetSocialLoginRequest()
        {
            return new SocialLoginRequestModel()
            {
                accountId = socialUser.Id,
                firstName = socialUser.FirstName,
                lastName = socialUser.LastName,
                email = socialUser.Email.Trim(),
                mobileNo = socialUser.PhoneNumber,
                imei1 = "",
                imei2 = "",
                deviceNo = socialUser.PhoneNumber,
                loginType = "",
                latPos = AppData.Location_Lat + "",
                longPos = AppData.Location_Long + "",
                deviceToken = AppData.DeviceToken,
                deviceType = AppData.DeviceType,
                guestUserId = Settings.LoggedDetail.userID
            };
        }
        /// <summary>
        /// Collects every failing rule before showing anything, so the user sees all problems in
        /// one combined message. It returns true only when the list is empty.
        /// </summary>
        public bool IsValidForSignUp()
        {
            List<string> errMsgs = new List<string>();
            if (string.IsNullOrEmpty(FirstName.Trim()))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Error.Firstnamerequired"));
            if (string.IsNullOrEmpty(LastName.Trim()))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Error.Lastnamerequired"));
            // The format check runs only when the phone number is non-blank, so each field adds at
            // most one message; email follows the same pattern.
            if (string.IsNullOrEmpty(PhoneNumber.Trim()))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPhoneNumber"));
            else if (!Validation.IsValidate(PhoneNumber.Trim(), Validation.VALIDATION_PHONE_NUMBER))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.InvalidPhoneNumber"));

            if (string.IsNullOrEmpty(Email.Trim()))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.EmptyEmail"));
            else if (!Validation.IsValidate(Email.Trim(), Validation.VALIDATION_EMAIL))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.EditAccount.Error.WrongEmail"));

            // The password is checked only for being non-blank after trimming; there is no length
            // or format rule here.
            if (string.IsNullOrEmpty(Password.Trim()))
                errMsgs.Add(AppData.GetStringFromLocalResource("NB.APP.LoginScreen.Error.EmptyPassword"));
            
            if (errMsgs.Count != 0)
                NavigationService.ShowMessage("", AppData.GetErrorMessage(errMsgs), CommonMessage.CommonAcceptButton);
            return errMsgs.Count == 0;
        }
    }
}
