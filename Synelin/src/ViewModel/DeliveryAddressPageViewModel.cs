/*
 * Backs an address list page that either manages saved addresses from the side menu or lets the
 * user pick one during navigation. InitWithNavParam fixes the mode from a MenuType, and the mode
 * then sets the title, the left button, what the menu button does and whether tapping an address
 * selects it. GetAllAddress loads the list from the address service behind placeholder rows, and
 * it runs again whenever a RefreshAddressList message arrives. DeleteAddress removes one address
 * on the server and then from the local list. Selection, deletion and refresh tell the rest of the
 * app about changes by sending RefreshAddress with an address or with null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using static Synelin.Controls.CustomNavigationBar;
using Synelin.Data.Address;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Service.Abstractions.Address;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class DeliveryAddressPageViewModel : NavigableViewModel, IDeliveryAddressPageViewModel
    {
        #region Variables and Properteis 

        private string pageTitle = "";
        private MenuType barMenuType;
        private LeftButton btnType;
        private bool noAddress;
        private bool isAddressAvailable;
        /// <summary>
        /// Starts true, so the page shows as loading until the first GetAllAddress finishes.
        /// </summary>
        private bool isBusy = true;
        private ObservableCollection<Address> lstAddress;
        private IAddressService addressService;

        /// <summary>
        /// Static, so every instance shares it; it is set outside this file and read here to tell
        /// whether a deleted or edited address is the one currently chosen.
        /// </summary>
        static public int SelectedAddressID { get; set; }
        /// <summary>
        /// Also static; the constructor and InitWithNavParam read it to pick the billing title, so
        /// it must be set before the page is created.
        /// </summary>
        static public bool DeliveryTitilePickup { get; set; }
        /// <summary>
        /// Instance field, so it always starts false and the guard only stops a second subscription
        /// from this same constructor run; each instance subscribes as itself, so the message
        /// center lets it go with its page, and Dispose unsubscribes it.
        /// </summary>
        private bool EventReged;
        /// <summary>
        /// The refresh handler raises IsAddressUpdated, and CmdEditAddress records
        /// UpdatedAddressId; together they tell GetAllAddress when to re-send the fresh copy of the
        /// selected address.
        /// </summary>
        private bool IsAddressUpdated;
        private int UpdatedAddressId;
        #endregion

        #region Constructor

        public DeliveryAddressPageViewModel(INavigationService navigationService, IAddressService addressService) : base(navigationService)
        {
            this.addressService = addressService;
            if (!EventReged)
            {
                EventReged = true;
                // The handler ignores its sender and payload, so any RefreshAddressList message
                // marks the list as updated and reloads it.
                MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.RefreshAddressList, (s, items) =>
                {
                    IsAddressUpdated = true;
                    GetAllAddress();
                });
            }
            // InitWithNavParam sets the title again from the menu type, and in side-menu mode it
            // replaces this one.
            if (DeliveryTitilePickup)
            {
                PageTitle = "Select Billing Address";
            }
        }
        #endregion

        #region Methods

        public override void Dispose()
        {
            // Pairs with the subscription in the constructor; after this, refresh messages no
            // longer reload this instance.
            MessagingCenter.Unsubscribe<string, string>(this, NotificarionCenter.RefreshAddressList);
        }

        public override void InitWithNavParam(Object navParam)
        {
            try
            {
                // The cast throws if navParam is not a boxed MenuType; the empty catch swallows
                // it, and the page keeps the title and button it already had.
                barmenuType = (MenuType)navParam;
                // Side-menu mode gets a menu button and the plain title; any other mode gets a
                // back button and a selection title.
                if (barmenuType == MenuType.sidemenu)
                {
                    BtnType = LeftButton.Menu;
                    PageTitle = AppResources.Delivery_Address;
                }
                else
                {
                    BtnType = LeftButton.Back;
                    PageTitle = DeliveryTitilePickup == true ? "Select Billing Address" : AppResources.Select_Delivery_Address;
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region ICommands 

        public ICommandBase CmdMenu
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The mode is read when the command runs, not when it is built; side-menu mode
                    // passes the DeliveryAddress option to the view instead of popping.
                    if (barmenuType == MenuType.sidemenu)
                    {
                        SendValueToXaml((int)SideMenuOption.DeliveryAddress);
                    }
                    else
                    {
                        NavigationService.PopAsync();
                    }
                });
            }
        }

        public ICommandBase CmdDeleteAddress
        {
            get
            {
                return new HDCommand((o) =>
                {
                    DeleteAddress((Address)o);
                });
            }
        }


        public ICommandBase CmdEditAddress
        {
            get
            {
                return new HDCommand(async (o) =>
                {
                    Address obj = (Address)o;
                    // Remembering the id lets GetAllAddress, after the refresh message that
                    // follows a save, tell whether the edited address is the selected one.
                    UpdatedAddressId = obj.id;
                    AddAddressRequestModel addAddressRequest = new AddAddressRequestModel();
                    addAddressRequest.id = obj.id;
                    addAddressRequest.address1 = obj.addressLine2;
                    addAddressRequest.address2 = obj.addressLine1;
                    addAddressRequest.label = obj.label;
                    addAddressRequest.labelId = obj.labelId;
                    addAddressRequest.name = obj.name;
                    addAddressRequest.email = obj.email;
                    addAddressRequest.phoneNumber = obj.phoneNumber;
                    // Concatenating with "" turns the numeric coordinates into the strings the
                    // request model holds.
                    addAddressRequest.latPos = "" + obj.latPos;
                    addAddressRequest.longPos = "" + obj.longPos;
                    addAddressRequest.landmarktext = obj.landmarktext;
                    addAddressRequest.flatNo = obj.flatNo;
                    addAddressRequest.setAsDefault = obj.setAsDefault;
                    addAddressRequest.city = obj.city;
                    await NavigationService.PushAsync<AddNewAddressPageViewModel>(addAddressRequest,true);
                });
            }
        }

        public ICommandBase CmdSelectAddress
        {
            get
            {
                return new HDCommand((o) =>
                {
                    // Selection only works in navigation mode; in side-menu mode, tapping an
                    // address does nothing.
                    if (barmenuType == MenuType.navmenu)
                    {
                        // The chosen address is broadcast before the pop, so listeners have it by
                        // the time the previous page reappears.
                        MessagingCenter.Send("MyApp", NotificarionCenter.RefreshAddress, (Address)o);
                        NavigationService.PopAsync();
                        NavigationService.ShowToast("Address Selected");

                    }
                });
            }
        }


        public ICommandBase CmdAddNewAddress
        {
            get
            {
                return new HDCommand(async () =>
                {
                    // A new address starts at the search page with SearchAddressFor.NewAddress,
                    // not at the add/edit form.
                    await NavigationService.PushAsync<SearchAddressPageViewModel>(SearchAddressFor.NewAddress);
                });
            }
        }

        #endregion

        #region ServiceCalls
        public async void DeleteAddress(Address address)
        {
            try
            {
                // The loading indicator is shown only after this check, so this early return needs
                // no HideLoading.
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                NavigationService.ShowLoading(CommonMessage.Loading_Msg);
                AddAddressModel objAddress = await addressService.DeleteAddress(new DeleteAddressRequestModel()
                {
                    custId = Settings.LoggedDetail.userID,
                    addressId = address.id
                });

                // Each failure branch hides the loading indicator itself, because its return skips
                // the HideLoading after the try.
                if (objAddress == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                    NavigationService.HideLoading();
                    return;
                }

                if (!objAddress.status)
                {
                    NavigationService.ShowToast(objAddress.message);
                    NavigationService.HideLoading();
                    return;
                }
                NavigationService.ShowToast(objAddress.message);
                // On success, the address is removed from the local list rather than reloaded from
                // the server.
                LstAddress.Remove(address);
                // When the last address goes, listeners get a null address and the page switches
                // to its empty state.
                if (LstAddress.Count == 0)
                {
                    MessagingCenter.Send("MyApp", NotificarionCenter.RefreshAddress, (Address)null);
                    IsAddressAvailable = false;
                    NoAddress = true;
                }
                // Deleting the selected address also sends null; if it was also the last one,
                // listeners get two null messages.
                if (SelectedAddressID == address.id)
                {
                    MessagingCenter.Send("MyApp", NotificarionCenter.RefreshAddress, (Address)null);
                }



            }

            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // Reached after success and after the catch, so the indicator is hidden on both paths.
            NavigationService.HideLoading();



        }
        public async void GetAllAddress()
        {
            try
            {
                IsAddressAvailable = false;
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    IsBusy = false;
                    return;
                }
                // Six rows with IsBusy set stand in for the list while the request runs; each
                // assignment is a new collection, so the binding is notified of every swap.
                LstAddress = new ObservableCollection<Address>(new System.Collections.Generic.List<Address>()
                {
                    new Address { IsBusy = true },
                    new Address { IsBusy = true },
                    new Address { IsBusy = true },
                    new Address { IsBusy = true },
                    new Address { IsBusy = true },
                    new Address { IsBusy = true }
                });
                var address = await addressService.GetAllAddress(new AddressRequestModel() { customerId = Settings.LoggedDetail.userID });
                // A null reply and a reply whose status is false are handled alike: empty state,
                // no list, busy cleared.
                if (address == null)
                {
                    NoAddress = true;
                    LstAddress = null;
                    IsBusy = false;
                    return;
                }
                if (!address.status)
                {
                    NoAddress = true;
                    LstAddress = null;
                    IsBusy = false;
                    return;
                }
                NoAddress = false;
                IsAddressAvailable = true;
                LstAddress = new ObservableCollection<Address>(address.data);
                // The fresh copy is sent only after a refresh message, and only when the edited
                // address is also the selected one; Find yields null if no row has that id. In any
                // other case IsAddressUpdated stays set.
                if (IsAddressUpdated && SelectedAddressID == UpdatedAddressId)
                {
                    IsAddressUpdated = false;
                    MessagingCenter.Send("MyApp", NotificarionCenter.RefreshAddress, LstAddress.ToList().Find(o => o.id == SelectedAddressID));
                }
            }
            catch (Exception ex)
            {
                // As for a failed reply, the placeholders give way to the no-address state.
                NoAddress = true;
                LstAddress = null;
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // Reached on success and after the catch; the early returns clear IsBusy themselves.
            IsBusy = false;
        }

        #endregion

        #region Properties 

        public MenuType barmenuType
        {
            get => barMenuType;
            set
            {
                // Changing the mode also raises change for CmdMenu and CmdSelectAddress, so
                // bindings fetch those commands again.
                if (barMenuType == value) return;
                barMenuType = value;
                OnPropertyChanged(nameof(CmdMenu));
                OnPropertyChanged(nameof(CmdSelectAddress));
                OnPropertyChanged(nameof(barmenuType));
            }
        }

        public LeftButton BtnType
        {
            get => btnType;
            set
            {
                if (btnType == value) return;
                btnType = value;
                OnPropertyChanged(nameof(BtnType));
            }
        }

        public string PageTitle
        {
            get => pageTitle;
            set
            {
                if (String.Equals(pageTitle, value, StringComparison.Ordinal)) return;
                pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public bool NoAddress
        {
            get { return noAddress; }
            set
            {
                if (noAddress == value) return;
                noAddress = value;
                OnPropertyChanged(nameof(NoAddress));
            }
        }

        public bool IsAddressAvailable
        {
            get { return isAddressAvailable; }
            set
            {
                if (isAddressAvailable == value) return;
                isAddressAvailable = value;
                OnPropertyChanged(nameof(IsAddressAvailable));
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }


        public System.Collections.ObjectModel.ObservableCollection<Address> LstAddress
        {
            get => lstAddress;
            set
            {
                // object.Equals compares these collections by reference, so any newly built
                // collection counts as a change.
                if (object.Equals(LstAddress, value)) return;
                lstAddress = value;
                OnPropertyChanged(nameof(LstAddress));
            }
        }

        #endregion
    }
}
