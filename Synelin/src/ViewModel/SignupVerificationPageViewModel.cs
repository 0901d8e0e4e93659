/*
 * Backs the code verification page for two flows, a new sign-up and a password reset. The
 * constructor picks the title from the static IsLoginPhoneSelected flag, and InitWithNavParam then
 * stores either the signed-up User or the reset model and sets ISNew to match. CmdVerify runs
 * VerifyUserAPI, which checks the four code fields and the network, then sends the joined code and
 * customer ID to the user service. On success a new user is stored as logged in and the modals are
 * closed; a reset instead stores the code and user ID in static fields and opens the change
 * password page.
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
using Synelin.View.Home;
using Synelin.Service.Abstractions.User;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Verifies a one-time code entered as four separate characters, either for a new account or
    /// for a password reset.
    /// </summary>
    public class SignupVerificationPageViewModel : NavigableViewModel, ISignupVerificationPageViewModel
    {
        string lblTitle = "";
        /// <summary>
        /// Each of otp1 to otp4 holds one part of the code and starts empty, so an untouched form
        /// fails IsValidForVerify.
        /// </summary>
        string otp1 = "";
        string otp2 = "";
        string otp3 = "";
        string otp4 = "";
        /// <summary>
        /// Static so the change password page can read the verified code and user ID after this
        /// page pushes it.
        /// </summary>
        public static string OTP = "";
        /// <summary>
        /// Set only after a successful reset verification; it is 0 until then, and as a static it
        /// keeps its last value across instances.
        /// </summary>
        public static int UserID = 0;

        public string LblTitle { get { return lblTitle; } set { if (string.Equals(lblTitle, value, StringComparison.Ordinal)) return; lblTitle = value; OnPropertyChanged(nameof(LblTitle)); } }
        /// <summary>
        /// Each OTP setter compares ordinally and returns early, so PropertyChanged fires only when
        /// the text really changes.
        /// </summary>
        public string OTP1
        {
            get { return otp1; }
            set
            {
                if (string.Equals(otp1, value, StringComparison.Ordinal))
                    return;

                otp1 = value;
                OnPropertyChanged(nameof(OTP1));
            }
        }
        public string OTP2
        {
            get { return otp2; }
            set
            {
                if (string.Equals(otp2, value, StringComparison.Ordinal))
                    return;

                otp2 = value;
                OnPropertyChanged(nameof(OTP2));
            }
        }
        public string OTP3
        {
            get { return otp3; }
            set
            {
                if (string.Equals(otp3, value, StringComparison.Ordinal))
                    return;

                otp3 = value;
                OnPropertyChanged(nameof(OTP3));
            }
        }
        public string OTP4
        {
            get { return otp4; }
            set
            {
                if (string.Equals(otp4, value, StringComparison.Ordinal))
                    return;

                otp4 = value;
                OnPropertyChanged(nameof(OTP4));
            }
        }

        IUserService userService;
        User userModel;
        ForgetPasswordModel forgetPasswordModel;
        /// <summary>
        /// ISNew decides whether userModel or forgetPasswordModel is read later, and only that one
        /// is assigned.
        /// </summary>
        public bool ISNew;
        /// <summary>
        /// Must be set before this view model is built, because the constructor reads it to choose
        /// the title.
        /// </summary>
        public static bool? IsLoginPhoneSelected = null;
        public SignupVerificationPageViewModel(INavigationService navigationService, IUserService userService) : base(navigationService)
        {
            this.userService = userService;
            try
            {
                // Null gives the generic title, true the phone title and false the email title.
                if (!IsLoginPhoneSelected.HasValue)
                    LblTitle = AppResources.Verification_Text;
                else if (IsLoginPhoneSelected.Value)
                    LblTitle = AppResources.Verification_Text_Phone;
                else
                    LblTitle = AppResources.Verification_Text_Email;
            }
            catch (Exception ex)
            {
            }
        }
        
        public override void InitWithNavParam(object navParam)
        {
            try
            {
                // A User parameter means a new sign-up. Anything else is treated as a password
                // reset, so a parameter of another type leaves forgetPasswordModel null.
                if (navParam is User)
                {
                    ISNew = true;
                    userModel = (navParam as User);
                }
                else
                {
                    ISNew = false;
                    forgetPasswordModel = (navParam as ForgetPasswordModel);
                }
            }
            catch (Exception ex)
            { }
        }

        public override void Dispose()
        {
        }

        public ICommandBase CmdBack { get { return new HDCommand(() => { NavigationService.PopModalAsync(); }); } }
        /// <summary>
        /// A new command is built on each read, and VerifyUserAPI is not awaited, so the command
        /// returns before the request finishes.
        /// </summary>
        public ICommandBase CmdVerify { get { return new HDCommand(async () => { VerifyUserAPI(); }); } }

        
        /// <summary>
        /// The checks run in a fixed order: validation, then connectivity, and only then the loader
        /// and the service call. The using block closes the loader on every path, including
        /// exceptions.
        /// </summary>
        public async void VerifyUserAPI()
        {
            if (!IsValidForVerify())
                return;

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }

            using (var loading = UserDialogs.Instance.Loading(CommonMessage.Loading_Msg, null, null, true, MaskType.Black))
            {
                try
                {
                    SignupVerificationRequestModel request = GetVerificationRequest();
                    // Only a new sign-up sends guestUserId, taken from the stored LoggedDetail
                    // before the success branch replaces it with userModel.
                    if (ISNew)
                        request.guestUserId = Settings.LoggedDetail.userID;

                    var model = await userService.SignUpVerification(request);

                    // A null result shows a generic toast, a false status shows the server's
                    // message, and only a true status continues.
                    if (model == null)
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                    else if (!model.status)
                        NavigationService.ShowMessage("", model.message, CommonMessage.CommonAcceptButton);
                    else
                    {
                        if (ISNew)
                        {
                            Settings.LoggedUserType = LoggedUserType.LoggedUser;
                            // The account is stored as logged in only after the code is confirmed,
                            // using the user returned by sign-up.
                            Settings.LoggedDetail = userModel;
                            Settings.IsLogged = true;
                            MessagingCenter.Send("MyApp", NotificarionCenter.UserLoginChanged, SideMenuOption.MyAccount);
                            // Three modal pops, as in the social branch of SignUpAPi; the count
                            // must match the number of modals open at this point.
                            NavigationService.PopModalAsync();
                            NavigationService.PopModalAsync();
                            NavigationService.PopModalAsync();
                        }
                        else
                        {
                            // The four fields are joined in order, so "1","2","3","4" gives
                            // "1234".
                            OTP = OTP1 + OTP2 + OTP3 + OTP4;
                            // OTP and UserID are set before PushModelAsync so the change password
                            // page can read them when it is built.
                            UserID = forgetPasswordModel.data.userID;
                            NavigationService.PushModelAsync<ChangePasswordPageViewModel>(MenuType.navmenu);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the service call, ends in the generic
                    // toast rather than a detailed message.
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }
        }

        public SignupVerificationRequestModel GetVerificationRequest()
        {
            // ISNew selects the source of customerId. For example, userID 42 with fields
            // "5","0","1","9" gives customerId 42 and otp "5019".
            return new SignupVerificationRequestModel()
            {
                customerId = ISNew ? userModel.userID : forgetPasswordModel.data.userID,
                otp = OTP1 + OTP2 + OTP3 + OTP4,
            };
        }

        public bool IsValidForVerify()
        {
            List<string> errMsgs = new List<string>();
            // Each of the four fields must be non-empty; their content is not checked here.
            if (string.IsNullOrEmpty(OTP1) || string.IsNullOrEmpty(OTP2) || string.IsNullOrEmpty(OTP3) || string.IsNullOrEmpty(OTP4))
                errMsgs.Add(AppResources.OtpEmptyErrorMessage);

            // GetErrorMessage joins the collected messages into one dialog, and the method returns
            // true only when none were added.
            if (errMsgs.Count != 0)
                NavigationService.ShowMessage("", AppData.GetErrorMessage(errMsgs), CommonMessage.CommonAcceptButton);
            return errMsgs.Count == 0;
        }
    }
}
