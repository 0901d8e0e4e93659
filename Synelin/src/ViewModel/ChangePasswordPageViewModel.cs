/*
 * Drives a password page that works in two modes, picked by the MenuType passed in at navigation.
 * In side-menu mode it asks for the old password and sends it with the logged-in user's id as a
 * change. In the other mode it sends a forgot-password reset with the user id and OTP kept by
 * SignupVerificationPageViewModel. The show/hide toggles flip visibility flags and re-announce
 * their commands. A successful reset clears the fields, and outside side-menu mode it also pops
 * modal pages.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using static Synelin.Controls.CustomNavigationBar;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The mode fixed in InitWithNavParam controls validation, the request contents and what back
    /// and success do.
    /// </summary>
    public class ChangePasswordPageViewModel : NavigableViewModel, IChangePasswordPageViewModel
    {
        private MenuType _barmenuType;
        private LeftButton _BtnType;
        private IUserService userService;

        #region - View Properties -
        public MenuType barmenuType
        {
            get { return _barmenuType; }
            set
            {
                if (_barmenuType == value) { return; }
                _barmenuType = value;
                // Re-announces CmdBack so bound controls fetch a command that acts on the new
                // mode.
                OnPropertyChanged(nameof(CmdBack));
                OnPropertyChanged(nameof(barmenuType));
            }
        }

        public LeftButton BtnType
        {
            get { return _BtnType; }
            set
            {
                if (_BtnType == value) { return; }
                _BtnType = value;
                OnPropertyChanged(nameof(BtnType));
            }
        }

        private bool _IsShowOldPasswordView = false;

        /// <summary>
        /// True only in side-menu mode; it turns on the old-password field, its validation and the
        /// change form of the request.
        /// </summary>
        public bool IsShowOldPasswordView
        {
            get { return _IsShowOldPasswordView; }
            set
            {
                if (_IsShowOldPasswordView == value) { return; }
                _IsShowOldPasswordView = value;
                OnPropertyChanged(nameof(IsShowOldPasswordView));
            }
        }



        private bool _IsShowOldPassword = false;

        public bool IsShowOldPassword
        {
            get { return _IsShowOldPassword; }
            set
            {
                if (_IsShowOldPassword == value) { return; }
                _IsShowOldPassword = value;
                // Each toggle also re-announces its command property, so the binding reads a fresh
                // command.
                OnPropertyChanged(nameof(CmdHideShowOldPwd));
                OnPropertyChanged(nameof(IsShowOldPassword));
            }
        }

        private bool _IsShowNewPassword = false;

        public bool IsShowNewPassword
        {
            get { return _IsShowNewPassword; }
            set
            {
                if (_IsShowNewPassword == value) { return; }
                _IsShowNewPassword = value;
                OnPropertyChanged(nameof(CmdHideShowNewPwd));
                OnPropertyChanged(nameof(IsShowNewPassword));
            }
        }

        private bool _IsShowNewConfirmPassword = false;

        public bool IsShowNewConfirmPassword
        {
            get { return _IsShowNewConfirmPassword; }
            set
            {
                if (_IsShowNewConfirmPassword == value) { return; }
                _IsShowNewConfirmPassword = value;
                OnPropertyChanged(nameof(CmdHideShowNewConfirmPwd));
                OnPropertyChanged(nameof(IsShowNewConfirmPassword));
            }
        }

        private string _TxtOldPassword = "";
        public string TxtOldPassword
        {
            get => _TxtOldPassword;
            set
            {
                if (string.Equals(_TxtOldPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtOldPassword = value;
                OnPropertyChanged(nameof(TxtOldPassword));
            }
        }

        private string _TxtNewPassword = "";
        public string TxtNewPassword
        {
            get => _TxtNewPassword;
            set
            {
                if (string.Equals(_TxtNewPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtNewPassword = value;
                OnPropertyChanged(nameof(TxtNewPassword));
            }
        }

        private string _TxtConfirmNewPassword = "";
        public string TxtConfirmNewPassword
        {
            get => _TxtConfirmNewPassword;
            set
            {
                if (string.Equals(_TxtConfirmNewPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtConfirmNewPassword = value;
                OnPropertyChanged(nameof(TxtConfirmNewPassword));
            }
        }
        #endregion

        public ChangePasswordPageViewModel(INavigationService navigationService, IUserService userService)
            : base(navigationService)
        {
            this.userService = userService;
        }

        /// <summary>
        /// The parameter must be a MenuType. If the cast throws, the exception is swallowed and the
        /// mode, button and old-password view keep their defaults.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            try
            {
                barmenuType = (MenuType)(navParam);
                if (barmenuType == MenuType.sidemenu)
                {
                    IsShowOldPasswordView = true;
                    BtnType = LeftButton.Menu;
                }
                else
                {
                    // Outside side-menu mode the old-password view stays hidden, so the page acts
                    // as a forgot-password reset.
                    BtnType = LeftButton.Back;
                }
            }
            catch (Exception)
            { }
        }

        public override void Dispose()
        {
        }

        #region Command

        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    if (barmenuType == MenuType.sidemenu)
                    {
                        // In side-menu mode back passes the change-password option to the view
                        // instead of popping pages.
                        SendValueToXaml((int)SideMenuOption.chagePassword);
                    }
                    else
                    {
                        // The four modal pops are started without awaiting, so they are not
                        // sequenced by this code.
                        NavigationService.PopModalAsync();
                        NavigationService.PopModalAsync();
                        NavigationService.PopModalAsync();
                        NavigationService.PopModalAsync();
                    }
                });
            }
        }

        public ICommandBase CmdHideShowOldPwd
        {
            get
            {
                return new HDCommand(() =>
                {
                    IsShowOldPassword = (!IsShowOldPassword);
                });
            }
        }

        public ICommandBase CmdHideShowNewPwd
        {
            get
            {
                return new HDCommand(() =>
                {
                    IsShowNewPassword = (!IsShowNewPassword);
                });
            }
        }

        public ICommandBase CmdHideShowNewConfirmPwd
        {
            get
            {
                return new HDCommand(() =>
                {
                    IsShowNewConfirmPassword = (!IsShowNewConfirmPassword);
                });
            }
        }

        public ICommandBase CmdPasswordChange
        {
            get
            {
                return new HDCommand(() =>
                {
                    ResetPassword();
                });
            }
        }
        #endregion

        #region Help Methods


        /// <summary>
        /// Validates first, then checks the network, then sends one request. Each early return and
        /// each exception leave the using block, which disposes the loading dialog.
        /// </summary>
        public async void ResetPassword()
        {
            if (!IsValidForResetPassword())
                return;

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
            {
                try
                {
                    var model = await userService.ResetPassword(new ResetPasswordRequestModel()
                    {
                        IsForgetPassword = (!IsShowOldPasswordView),

                        customerId = IsShowOldPasswordView? Settings.LoggedDetail.userID : SignupVerificationPageViewModel.UserID,
                        oldPassword = TxtOldPassword,
                        newPassword = TxtConfirmNewPassword,
                        otp = SignupVerificationPageViewModel.OTP
                    });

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
                    NavigationService.ShowToast(model.message);

                    // Fields are cleared only after a successful reply, so failed attempts keep
                    // what the user typed.
                    ClearText();
                    // Only the navmenu mode leaves the page after success; these three pops are
                    // awaited one after another without animation.
                    if (barmenuType == MenuType.navmenu)
                    {
                        await NavigationService.PopModalAsync(false);
                        await NavigationService.PopModalAsync(false);
                        await NavigationService.PopModalAsync(false);
                    }

                    return;
                }
                catch (Exception)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }
        }

        /// <summary>
        /// Clears the text.
        /// </summary>
        public void ClearText()
        {
            // Each setter raises its change only when the field was not already empty.
            TxtConfirmNewPassword = "";
            TxtNewPassword = "";
            TxtOldPassword = "";
        }

        /// <summary>
        /// All failures are gathered and shown in one message, and true is returned only when none
        /// were found. The old password is required only when its view is shown.
        /// </summary>
        public bool IsValidForResetPassword()
        {
            List<string> errorMessages = new List<string>();

            if (IsShowOldPasswordView && string.IsNullOrEmpty(TxtOldPassword.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.ChangePasswordScreen.Error.EmptyOldPassword"));
            if (string.IsNullOrEmpty(TxtNewPassword.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.ChangePasswordScreen.Error.EmptyNewPassword"));
            if (string.IsNullOrEmpty(TxtConfirmNewPassword.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.ChangePasswordScreen.Error.EmptyConfirmPassword"));

            // The match test is exact and untrimmed, so a trailing space counts as a difference.
            // Two empty fields match and only add their empty-field errors.
            if (TxtNewPassword != TxtConfirmNewPassword)
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.ChangePasswordScreen.Error.NotMatchPassword"));

            if (errorMessages.Count != 0)
            {
                NavigationService.ShowMessage("", AppData.GetErrorMessage(errorMessages), CommonMessage.CommonAcceptButton);
            }
            return errorMessages.Count == 0;
        }

        #endregion
    }
}
