/*
 * Backs the account information page: it loads the logged-in customer's details from the user
 * service into bindable name, mobile and email fields, and saves edited first and last names back.
 * GetCustomerDetails fills the fields and rewrites the cached login in Settings.LoggedDetail from
 * the server copy. CmdEdit shows the submit button. CmdSaveChanges runs UpdateCustDetail, which
 * validates the names, sends them through GetUpdateCustomerRequest and, on success, copies them
 * into the cached login and hides the button. Saving reads TxtFirstName and TxtLastName, so both
 * should hold text, from a load or the bound view, before it runs.
 */
using System;
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.User;
using Synelin.Data.Address;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.View.Home;

namespace Synelin.ViewModel
{
    public class AccountInformationPageViewModel : NavigableViewModel, IAccountInformationPageViewModel
    {
        /// <summary>
        /// Set once by the constructor; both API methods call the server through it.
        /// </summary>
        IUserService userService;

        #region get & set Properties

        /// <summary>
        /// The last customer record the server returned; within this class only GetCustomerDetails
        /// assigns it.
        /// </summary>
        CustomerDetails _customerDetail;
        public CustomerDetails customerDetail
        {
            get { return _customerDetail; }
            set
            {
                if (Equals(_customerDetail, value))
                    return;
                _customerDetail = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each bound text field uses the same setter: it returns early on an ordinal match, so
        /// OnPropertyChanged fires only on a real change, and a case-only edit such as "ann" to
        /// "Ann" still notifies.
        /// </summary>
        string _TxtFirstName;
        public string TxtFirstName
        {
            get { return _TxtFirstName; }
            set
            {
                if (string.Equals(_TxtFirstName, value, StringComparison.Ordinal))
                    return;
                _TxtFirstName = value;
                OnPropertyChanged();
            }
        }
        string _TxtLastName;
        public string TxtLastName
        {
            get { return _TxtLastName; }
            set
            {
                if (string.Equals(_TxtLastName, value, StringComparison.Ordinal))
                    return;
                _TxtLastName = value;
                OnPropertyChanged();
            }
        }


        string _TxtMobileNumber;
        public string TxtMobileNumber
        {
            get { return _TxtMobileNumber; }
            set
            {
                if (string.Equals(_TxtMobileNumber, value, StringComparison.Ordinal))
                    return;
                _TxtMobileNumber = value;
                OnPropertyChanged();
            }
        }

        string _TxtEmailId;
        public string TxtEmailId
        {
            get { return _TxtEmailId; }
            set
            {
                if (string.Equals(_TxtEmailId, value, StringComparison.Ordinal))
                    return;
                _TxtEmailId = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// True while the page is in edit mode. CmdEdit sets it and only a successful
        /// UpdateCustDetail clears it, so a failed save leaves the button shown for another try.
        /// </summary>
        bool _SubmitButtonVisible;
        public bool SubmitButtonVisible
        {
            get { return _SubmitButtonVisible; }
            set
            {
                if (_SubmitButtonVisible == value)
                    return;
                _SubmitButtonVisible = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public AccountInformationPageViewModel(INavigationService navigationService, IUserService userService) : base(navigationService)
        {
            this.userService = userService;
        }

        public override void Dispose()
        {
        }
        /// <summary>
        /// Each read of a command property builds a new HDCommand instance.
        /// </summary>
        public ICommandBase CmdMenu
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The page's side-menu option is passed to the page; its meaning is settled
                    // by the page, not here.
                    this.SendValueToXaml((int)SideMenuOption.MyAccount);
                });
            }
        }
        public ICommandBase CmdSaveChanges
        {
            get
            {
                return new HDCommand(() =>
                {
                    UpdateCustDetail();
                });
            }
        }
        public ICommandBase CmdEdit
        {
            get
            {
                return new HDCommand(() =>
                {
                    SubmitButtonVisible = true;
                });
            }
        }
        #region API
        
        /// <summary>
        /// async void: callers cannot await this, and any exception is caught below and shown as
        /// the common error.
        /// </summary>
        public async void GetCustomerDetails()
        {
            try
            {
                // The network check runs before IsBusy is set, so returning here leaves the busy
                // state untouched.
                if(!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet,ErrorMessage.NoInternet);
                    return;
                }
                // If the call throws, the catch resets IsBusy.
                IsBusy = true;
                // The customer id of the cached login selects whose details are fetched.
                AddressRequestModel requestModel = new AddressRequestModel()
                {
                    customerId = Settings.LoggedDetail.userID,
                };
                CustomerDetailsModel getCustomerDetailsRep = await userService.GetCustomerDetails(requestModel);
                // A null response and a false status both fall to the else branch, which shows the
                // server message if there is one and the common error otherwise.
                if (getCustomerDetailsRep != null && getCustomerDetailsRep.status)
                {
                    customerDetail = getCustomerDetailsRep.data;
                    // Formatting with "{0}" turns a null name into an empty string, so the Trim
                    // calls below do not meet null.
                    TxtFirstName = string.Format("{0}", getCustomerDetailsRep.data.firstName);
                    TxtLastName = string.Format("{0}", getCustomerDetailsRep.data.lastName);
                    // Example: mobileStd 44 and mobileNo 7000123 display as "+44 7000123".
                    TxtMobileNumber = string.Format("+{0} {1}", getCustomerDetailsRep.data.mobileStd, getCustomerDetailsRep.data.mobileNo);
                    TxtEmailId = string.Format("{0}", getCustomerDetailsRep.data.email);

                    // The cached login is refreshed from the server copy; mobileNo keeps the
                    // "code number" form that sign-up sends, without the "+" shown above.
                    User user = Settings.LoggedDetail;
                    user.firstName = TxtFirstName.Trim();
                    user.lastName = TxtLastName.Trim();
                    user.mobileNo = string.Format("{0} {1}", getCustomerDetailsRep.data.mobileStd, getCustomerDetailsRep.data.mobileNo);
                    user.email = TxtEmailId.Trim();
                    Settings.LoggedDetail = user;
                }
                else
                {
                    NavigationService.ShowToast(getCustomerDetailsRep?.message ?? CommonMessage.Common_Error_Msg);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
        }

        public async void UpdateCustDetail()
        {

            try
            {
                // Validation and the network check both return before ShowLoading, so these paths
                // open no indicator. HideLoading sits after the try and catch and runs once a
                // request was attempted, whether it succeeded, was refused or threw.
                if (!IsValidForUpdate())
                    return;
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }

                NavigationService.ShowLoading(CommonMessage.Loading_Msg);

                UpdateCustomerRequestModel requestModel = GetUpdateCustomerRequest();

                var response = await userService.UpdateCustomer(requestModel);
                if (response == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
                else if (!response.status)
                {
                    // A refused update shows the server message in a dialog, using the same
                    // GetErrorMessage formatting as validation; a null response gets only a toast.
                    NavigationService.ShowMessage("", AppData.GetErrorMessage(new List<string> { response.message }), CommonMessage.CommonAcceptButton);
                }
                else
                {
                    NavigationService.ShowToast(response.message);

                    // Only the names are copied into the cached login, matching the fields
                    // GetUpdateCustomerRequest sends; email and mobile stay as last loaded.
                    User user = Settings.LoggedDetail;
                    user.firstName = TxtFirstName.Trim();
                    user.lastName = TxtLastName.Trim();
                    Settings.LoggedDetail = user;
                    SubmitButtonVisible = false;

                }
            }
            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            NavigationService.HideLoading();
        }
        #endregion

        #region helper

        /// <summary>
        /// Builds the update payload from the cached login's user id, the trimmed names, the
        /// current latitude and longitude as text, and the device token and type. Email and mobile
        /// are not part of it.
        /// </summary>
        public UpdateCustomerRequestModel GetUpdateCustomerRequest()
        {
            return new UpdateCustomerRequestModel
            {
                id = Settings.LoggedDetail.userID,
                firstName = TxtFirstName.Trim(),
                lastName = TxtLastName.Trim(),
                latPos = AppData.GetLat(true).ToString(),
                longPos = AppData.GetLong(true).ToString(),
                deviceToken= AppData.DeviceToken,
                deviceType=AppData.DeviceType
            };
        }

        /// <summary>
        /// Collects every failure before showing them together, so a blank first name and a blank
        /// last name give one dialog with two messages. A name of only spaces counts as blank after
        /// Trim. Returns true only when the list is empty.
        /// </summary>
        public bool IsValidForUpdate()
        {
            List<string> lstErrorMessages = new List<string>();
            if (string.IsNullOrEmpty(TxtFirstName.Trim()))
            {
                lstErrorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Error.Firstnamerequired"));
            }
            if (string.IsNullOrEmpty(TxtLastName.Trim()))
            {
                lstErrorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Error.Lastnamerequired"));
            }

            if (lstErrorMessages.Count > 0)
            {
                NavigationService.ShowMessage("", AppData.GetErrorMessage(lstErrorMessages), CommonMessage.CommonAcceptButton);
            }

            return lstErrorMessages.Count == 0;
        }
        #endregion
    }
}
