/*
 * Backs the add-or-edit address page: it loads address, city, instructions, label and default flag
 * from an AddAddressRequestModel passed on navigation, and saves them through the address service.
 * An addressId of 0 marks a new address: CmdAddaddress rebuilds the request from the page fields
 * and the cached login, and SaveAddress sends it with AddAddress. Other ids go to UpdateAddress.
 * On success SaveAddress pops back and broadcasts RefreshAddressList. A MessagingCenter
 * subscription, made in the constructor and removed in Dispose, reloads the address text from
 * AddressRequestModel whenever AddressUpdated arrives.
 */
using System;
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Address;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Service.Abstractions.Address;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class AddNewAddressPageViewModel : NavigableViewModel, IAddNewAddressPageViewModel
    {
        #region Public Properties

        /// <summary>
        /// The backing strings start empty rather than null, so validation and bindings see ""
        /// before InitWithNavParam runs.
        /// </summary>
        string Address1_ = "";
        string Address2_ = "";
        string Address_ = "";
        string city_ = "";
        string Instructions_ = "";

        public string Address1
        {
            get
            {
                return Address1_;
            }
            set
            {
                if (string.Equals(Address1_, value, StringComparison.Ordinal))
                    return;
                Address1_ = value;
                // Changes to the address, city and id fields also raise a change for
                // CmdAddaddress, so a bound control re-reads the command and gets a new HDCommand.
                OnPropertyChanged(nameof(CmdAddaddress));
                OnPropertyChanged(nameof(Address1));
            }
        }
        public string Address2
        {
            get
            {
                return Address2_;
            }
            set
            {
                if (string.Equals(Address2_, value, StringComparison.Ordinal))
                    return;
                Address2_ = value;
                OnPropertyChanged(nameof(CmdAddaddress));
                OnPropertyChanged(nameof(Address2));
            }
        }
        int _addressId;
        public int addressId
        {
            get
            {
                return _addressId;
            }
            set
            {
                if (_addressId == value)
                    return;
                _addressId = value;
                OnPropertyChanged(nameof(CmdAddaddress));
                OnPropertyChanged(nameof(addressId));
            }
        }
        public string FullAddress
        {
            get
            {
                return Address_;
            }
            set
            {
                if (string.Equals(Address_, value, StringComparison.Ordinal))
                    return;
                Address_ = value;
                OnPropertyChanged(nameof(FullAddress));
            }
        }
        public string City
        {
            get
            {
                return city_;
            }
            set
            {
                if (string.Equals(city_, value, StringComparison.Ordinal))
                    return;
                city_ = value;
                OnPropertyChanged(nameof(CmdAddaddress));
                OnPropertyChanged(nameof(City));
            }
        }
        public string Instructions
        {
            get
            {
                return Instructions_;
            }
            set
            {
                if (string.Equals(Instructions_, value, StringComparison.Ordinal))
                    return;
                Instructions_ = value;
                OnPropertyChanged(nameof(Instructions));
            }
        }


        /// <summary>
        /// CmdAddressSelected keeps at most one of the three label flags true by clearing all of
        /// them before setting one. SaveAddress maps them to label ids 1 Home, 2 Work and 3 Other.
        /// </summary>
        bool _IsHomeAddressSelect;
        public bool IsHomeAddressSelect
        {
            get
            {
                return _IsHomeAddressSelect;
            }
            set
            {
                if (_IsHomeAddressSelect == value)
                    return;
                _IsHomeAddressSelect = value;
                OnPropertyChanged(nameof(IsHomeAddressSelect));
            }
        }
        bool _IsWorkAddressSelect;
        public bool IsWorkAddressSelect
        {
            get
            {
                return _IsWorkAddressSelect;
            }
            set
            {
                if (_IsWorkAddressSelect == value)
                    return;
                _IsWorkAddressSelect = value;
                OnPropertyChanged(nameof(IsWorkAddressSelect));
            }
        }
        bool _IsOtherAddressSelect;
        public bool IsOtherAddressSelect
        {
            get
            {
                return _IsOtherAddressSelect;
            }
            set
            {
                if (_IsOtherAddressSelect == value)
                    return;
                _IsOtherAddressSelect = value;
                OnPropertyChanged(nameof(IsOtherAddressSelect));
            }
        }
        /// <summary>
        /// The request model that navigation hands in. InitWithNavParam sets it, CmdAddaddress may
        /// replace it, and SaveAddress fills it just before sending. Its setter also refreshes
        /// CmdLocation and CmdAddaddress.
        /// </summary>
        AddAddressRequestModel _AddressRequestModel;
        public AddAddressRequestModel AddressRequestModel
        {
            get
            {
                return _AddressRequestModel;
            }
            set
            {
                if (Equals(_AddressRequestModel, value))
                    return;
                _AddressRequestModel = value;
                OnPropertyChanged(nameof(CmdLocation));
                OnPropertyChanged(nameof(CmdAddaddress));
                OnPropertyChanged(nameof(AddressRequestModel));
            }
        }
        /// <summary>
        /// Guards the single subscription in the constructor; it starts false, so each new instance
        /// subscribes once.
        /// </summary>
        bool _EventReged;
        public bool EventReged
        {
            get
            {
                return _EventReged;
            }
            set
            {
                if (_EventReged == value)
                    return;
                _EventReged = value;
                OnPropertyChanged(nameof(EventReged));
            }
        }
        /// <summary>
        /// Toggled by CmdChangeSetDefault and copied into the request's setAsDefault on save.
        /// </summary>
        bool _SetAsDefault;
        public bool SetAsDefault
        {
            get
            {
                return _SetAsDefault;
            }
            set
            {
                if (_SetAsDefault == value)
                    return;
                _SetAsDefault = value;
                OnPropertyChanged(nameof(CmdChangeSetDefault));
                OnPropertyChanged(nameof(SetAsDefault));
            }
        }

        #endregion

        IAddressService addressService;

        #region Constructor

        public AddNewAddressPageViewModel(
            INavigationService navigationService, IAddressService addressService
            )
            : base(navigationService)
        {

            this.addressService = addressService;

            // The handler ignores the message payload and copies address1, address2 and city from
            // the current AddressRequestModel into the bound fields, so the sender is expected to
            // have updated that model first. Dispose removes this subscription.
            if (!EventReged)
            {
                EventReged = true;
                MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.AddressUpdated, (sender, address) =>
                {
                    Address1 = AddressRequestModel.address1;
                    Address2 = AddressRequestModel.address2;
                    City = AddressRequestModel.city;
                });
            }

        }

        /// <summary>
        /// Restores the page from the passed model. labelId 1, 2 or 3 sets the Home, Work or Other
        /// flag, and any other id selects none. The address, city, id, default flag and landmark
        /// text are copied into the bound properties. If the cast or a read throws, the exception
        /// is swallowed and any properties already set keep their values.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {

            try
            {
                AddressRequestModel = (AddAddressRequestModel)navParam;
                if (AddressRequestModel.labelId == 1)
                {
                    IsHomeAddressSelect = true;
                }
                else if (AddressRequestModel.labelId == 2)
                {
                    IsWorkAddressSelect = true;
                }
                else if (AddressRequestModel.labelId == 3)
                {
                    IsOtherAddressSelect = true;
                }
                SetAsDefault = AddressRequestModel.setAsDefault;
                Address1 = AddressRequestModel.address1;
                Address2 = AddressRequestModel.address2;
                City = AddressRequestModel.city;
                addressId = AddressRequestModel.id;
                Instructions = AddressRequestModel.landmarktext;
            }
            catch (Exception ex)
            {

            }

        }


        #endregion

        /// <summary>
        /// Removes the AddressUpdated subscription that the constructor made.
        /// </summary>
        public override void Dispose()
        {
            MessagingCenter.Unsubscribe<string, string>(this, NotificarionCenter.AddressUpdated);
        }



        #region Commands
        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    NavigationService.PopAsync();
                });
            }
        }
        public ICommandBase CmdLocation
        {
            get
            {
                return new HDCommand(() =>
                {
                    // A model id of 0 pops back one page instead of opening the search page; any
                    // other id pushes SearchAddressPageViewModel with AddressRequestModel as its
                    // navigation parameter.
                    if(AddressRequestModel.id==0)
                    {
                        NavigationService.PopAsync();
                        return;
                    }
                    NavigationService.PushAsync<SearchAddressPageViewModel>(AddressRequestModel, true);
                });
            }
        }

        public ICommandBase CmdAddressSelected
        {
            get
            {
                return new HDCommand((o) =>
                {
                    // The parameter is turned to text and parsed, so it must be numeric. "2"
                    // selects Work, while a number other than 1 to 3 leaves all flags cleared,
                    // which IsValidForSaveAddress later rejects.
                    IsHomeAddressSelect = IsWorkAddressSelect = IsOtherAddressSelect = false;
                    int labelType = int.Parse(o.ToString());
                    switch (labelType)
                    {
                        case 1:
                            IsHomeAddressSelect = true;
                            break;
                        case 2:
                            IsWorkAddressSelect = true;
                            break;
                        case 3:
                            IsOtherAddressSelect = true;
                            break;

                    }
                });
            }
        }
        public ICommandBase CmdAddaddress
        {
            get
            {
                return new HDCommand(
                    () =>
                    {
                        // A zero addressId means a new address, so the request is rebuilt from the
                        // page fields and the cached login's name, email and mobile number. The
                        // initializer runs before the assignment, so latPos and longPos are read
                        // from the old model.
                        if (addressId == 0)
                        {
                            AddressRequestModel = new AddAddressRequestModel()
                            {

                                address1 = Address1,
                                address2 = Address2,
                                city = City,
                                latPos = AddressRequestModel.latPos,
                                longPos = AddressRequestModel.longPos,
                                name = Settings.LoggedDetail.firstName,
                                lastName = Settings.LoggedDetail.lastName,
                                email = Settings.LoggedDetail.email,
                                phoneNumber = Settings.LoggedDetail.mobileNo

                            };
                        }
                        // Runs for both new and existing addresses; SaveAddress picks add or
                        // update from the model's id.
                        SaveAddress();
                    });
            }
        }
        

        public ICommandBase CmdChangeSetDefault
        {
            get
            {
                return new HDCommand(() =>
                {
                    SetAsDefault = !SetAsDefault;
                });
            }
        }

        #endregion


        #region API

        public async void SaveAddress()
        {

            try
            {
                // Both early returns come before ShowLoading, so skipping HideLoading on these
                // paths leaves no indicator open.
                if (!IsValidForSaveAddress())
                    return;
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                NavigationService.ShowLoading(CommonMessage.Loading_Msg);
                // The customer id and instruction text are taken from the cached login and the
                // page on every save, for both add and update.
                AddressRequestModel.custId = Settings.LoggedDetail.userID;

                AddressRequestModel.landmarktext = this.Instructions;

                // The flags are checked in turn, so if more than one were true the last would win:
                // Work and Other together would send labelId 3.
                if (IsHomeAddressSelect)
                {
                    AddressRequestModel.labelId = 1;
                    AddressRequestModel.label = "Home";
                }
                if (IsWorkAddressSelect)
                {
                    AddressRequestModel.labelId = 2;
                    AddressRequestModel.label = "Work";
                }
                if (IsOtherAddressSelect)
                {
                    AddressRequestModel.labelId = 3;
                    AddressRequestModel.label = "Other";
                }
                AddressRequestModel.setAsDefault = this.SetAsDefault;

                AddAddressModel response = null;

                // The model's id chooses AddAddress or UpdateAddress. The update branch also
                // copies addressId, the city and the cached login's contact details into the
                // model.
                if (AddressRequestModel.id == 0)
                {
                    AddressRequestModel.address1 = this.Address2;
                    AddressRequestModel.address2 = this.Address1;
                    response =
                        await addressService
                        .AddAddress(AddressRequestModel);
                }
                else
                {
                    AddressRequestModel.id = addressId;
                    AddressRequestModel.city = this.City;
                    AddressRequestModel.address2 = this.Address1;
                    AddressRequestModel.address1 = this.Address2;
                    AddressRequestModel.name = Settings.LoggedDetail.firstName;
                    AddressRequestModel.lastName = Settings.LoggedDetail.lastName;
                    AddressRequestModel.email = Settings.LoggedDetail.email;
                    AddressRequestModel.phoneNumber = Settings.LoggedDetail.mobileNo;
                    response =
                        await addressService.UpdateAddress(AddressRequestModel);
                }

                // A null response shows the common error in a dialog, and a false status shows the
                // server message the same way.
                if (response == null)
                {
                    NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                }
                else if (!response.status)
                {
                    NavigationService.ShowMessage("", response.message, CommonMessage.CommonAcceptButton);
                }
                else
                {
                    NavigationService.ShowToast(response.message);
                    // On success one PopAsync leaves this page. When the model's id is still 0, a
                    // second page is popped too. RefreshAddressList is then broadcast with sender
                    // "MyApp" and an empty payload.
                    NavigationService.PopAsync();
                    if (AddressRequestModel.id == 0)
                    {
                        NavigationService.PopAsync();
                    }
                    MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshAddressList, "");
                }
            }
            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // Runs after any attempted request, including when the service call throws and the
            // catch shows the common error.
            NavigationService.HideLoading();
        }
        #endregion

        #region helper
        /// <summary>
        /// Needs a non-empty Address1 and one label flag. IsNullOrEmpty does not trim, so an
        /// Address1 of only spaces passes. All failures are shown together in one dialog, and the
        /// method returns true only when there are none.
        /// </summary>
        public bool IsValidForSaveAddress()
        {
            List<string> lstErrorMessages = new List<string>();
            if (string.IsNullOrEmpty(Address1))
            {
                lstErrorMessages.Add(AppResources.AddressEmptyErrorMessage);
            }
            if (!IsHomeAddressSelect && !IsWorkAddressSelect && !IsOtherAddressSelect)
            {
                lstErrorMessages.Add(AppResources.AddressTypeEmptyErrorMessage);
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
