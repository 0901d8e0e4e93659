/*
 * Backs the cart screen: it loads the cart from the order service, changes item quantities,
 * switches between delivery and pickup, tracks the chosen address, applies tip or promo changes
 * from a popup and hands the cart to the payment page. Most user actions become a server request
 * built from the current mode, address, tip and coupon, and the response replaces LstcartProduct
 * and CartDetail. ManageView then picks the empty or filled layout and updates Settings.CartCount.
 * Address changes arrive through MessagingCenter handlers registered in the constructor and
 * through GetAllAddress, which picks an address and then reloads the cart. AddQuantity(0) serves
 * as a recalculation that changes no item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Address;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Order;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Order;
using Synelin.View;
using Synelin.View.CheckOut;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public partial class CartPageViewModel : NavigableViewModel, ICartPageViewModel
    {
        #region Variable

        /// <summary>
        /// These are static, so each new instance replaces the popup page and its view model, and
        /// the popup's close event reaches the instance that created them.
        /// </summary>
        public static CartPopupPage popupPage;
        public static CartPopupPageViewModel popupPageviewModel;
        public static bool EventReged;

        string merchantName;
        public string MerchantName
        {
            get { return merchantName; }
            set
            {
                // The setters here skip OnPropertyChanged when the value is unchanged, so
                // assigning the same value does not refresh bindings.
                if (string.Equals(merchantName, value, StringComparison.Ordinal))
                    return;
                merchantName = value;
                OnPropertyChanged("MerchantName");
            }
        }


        /// <summary>
        /// Starts true so the screen opens in its loading state; CartDetailAPI clears it when it
        /// finishes.
        /// </summary>
        bool isBusy = true;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                OnPropertyChanged("IsBusy");

            }
        }

        /// <summary>
        /// The default text matches the default mode, since delivery starts selected.
        /// </summary>
        string addressLabel = "Select Delivery Address";

        public string AddressLabel
        {
            get { return addressLabel; }
            set
            {
                if (string.Equals(addressLabel, value, StringComparison.Ordinal))
                    return;
                addressLabel = value;
                OnPropertyChanged("AddressLabel");


            }
        }

        /// <summary>
        /// The delivery and pickup flags are kept opposite by CmdDelivery and CmdPickup; setting
        /// one of these properties alone does not update the other.
        /// </summary>
        bool isDeliverySelected = true;

        public bool ISDeliverySelected
        {
            get { return isDeliverySelected; }
            set
            {
                if (isDeliverySelected == value)
                    return;
                isDeliverySelected = value;
                // Raising change for CmdDelivery and CmdPickup makes bindings fetch fresh command
                // objects, since each getter builds a new HDCommand.
                OnPropertyChanged("CmdDelivery");
                OnPropertyChanged("CmdPickup");
                OnPropertyChanged("ISDeliverySelected");

            }
        }

        bool isPickUpSelected = false;

        public bool IsPickUpSelected
        {
            get { return isPickUpSelected; }
            set
            {
                if (isPickUpSelected == value)
                    return;
                isPickUpSelected = value;
                OnPropertyChanged("IsPickUpSelected");

            }
        }

        string txtOrderComment = "";

        public string TxtOrderComment
        {
            get { return txtOrderComment; }
            set
            {
                if (string.Equals(txtOrderComment, value, StringComparison.Ordinal))
                    return;
                txtOrderComment = value;
                OnPropertyChanged("TxtOrderComment");

            }
        }
        /// <summary>
        /// A public field with no change notification; it turns true only after CartDetailAPI gets
        /// a successful reply.
        /// </summary>
        public bool IsProductAvailable = false;

        CheckoutItemsDetail checkoutDetails;

        public CheckoutItemsDetail CheckoutDetails
        {
            get { return checkoutDetails; }
            set
            {
                if (Equals(checkoutDetails, value))
                    return;
                checkoutDetails = value;
                OnPropertyChanged("CheckoutDetails");
            }
        }

        CartModel cartDetail;

        public CartModel CartDetail
        {
            get { return cartDetail; }
            set
            {
                if (Equals(cartDetail, value))
                    return;
                cartDetail = value;
                // Raised so the CmdPickup binding is refreshed whenever the cart totals object is
                // replaced.
                OnPropertyChanged("CmdPickup");
                OnPropertyChanged("CartDetail");
            }
        }

        bool isCouponCodeApplied;

        public bool IsCouponCodeApplied
        {
            get { return isCouponCodeApplied; }
            set
            {
                if (isCouponCodeApplied == value)
                    return;
                isCouponCodeApplied = value;
                OnPropertyChanged("IsCouponCodeApplied");

            }
        }

        Address selectedAddress;

        public Address SelectedAddress
        {
            get { return selectedAddress; }
            set
            {
                if (Equals(selectedAddress, value))
                    return;
                selectedAddress = value;
                // An address change also refreshes both command bindings, as a mode change does.
                OnPropertyChanged("CmdDelivery");
                OnPropertyChanged("CmdPickup");
                OnPropertyChanged("SelectedAddress");
            }
        }

        bool isShowOtherView = true;

        public bool IsShowOtherView
        {
            get { return isShowOtherView; }
            set
            {
                if (isShowOtherView == value)
                    return;
                isShowOtherView = value;
                OnPropertyChanged("IsShowOtherView");

            }
        }

        bool isShowNoItem;

        public bool IsShowNoItem
        {
            get { return isShowNoItem; }
            set
            {
                if (isShowNoItem == value)
                    return;
                isShowNoItem = value;
                OnPropertyChanged("IsShowNoItem");

            }
        }

        List<CartProductModel> lstcartProduct;

        public List<CartProductModel> LstcartProduct
        {
            get { return lstcartProduct; }
            set
            {
                // The check goes through the getter, which returns the same field, so assigning
                // the current list instance raises nothing.
                if (Equals(LstcartProduct, value))
                    return;
                lstcartProduct = value;
                OnPropertyChanged("LstcartProduct");
            }
        }

        #endregion
        #region Service
        IOrderService orderService;
        IAddressService addressService;

        #endregion
        #region Constructor
        /// <summary>
        /// Builds the shared popup before the handlers are registered, so a tip or promo result is
        /// sent to this instance.
        /// </summary>
        public CartPageViewModel(INavigationService navigationService,IOrderService orderService , IAddressService addressService) : base(navigationService)
        {
            this.orderService = orderService;
            this.addressService = addressService;

            
            popupPageviewModel = new CartPopupPageViewModel();

            popupPageviewModel.OnPopUpClosed += PopupPageviewModel_OnPopUpClosed;

            CartPageViewModel.popupPage = new CartPopupPage(popupPageviewModel);

            // Unsubscribing first with the same "MyApp" key removes handlers from an earlier
            // instance, so one message is not handled twice.
            MessagingCenter.Unsubscribe<string, Address>("MyApp", NotificarionCenter.RefreshAddress);
            MessagingCenter.Unsubscribe<string, string>("MyApp", NotificarionCenter.ClearSelectedAddress);


            // A null address clears the selection; a real one updates the label and reloads the
            // cart, because the cart request carries the address id.
            MessagingCenter.Subscribe<string, Address>("MyApp", NotificarionCenter.RefreshAddress, (a, b) =>
            {
                if(b == null)
                {
                    SelectedAddress = null;
                    // Delivery mode asks for a delivery address and pickup mode for a billing
                    // address.
                    AddressLabel = ISDeliverySelected ? "Select Delivery Address" : "Select Billing Address";
                } 
                else
                {
                    SelectedAddress = b;
                    AddressLabel = SelectedAddress.FullAddress;
                    CartDetailAPI();

                }
            });

            // The string payload is ignored; the message only clears the selection.
            MessagingCenter.Subscribe<string, string>("MyApp", NotificarionCenter.ClearSelectedAddress, (a, b) =>
            {
                SelectedAddress = null;
                AddressLabel = ISDeliverySelected ? "Select Delivery Address" : "Select Billing Address";
            });


        }
        #endregion
        #region Command

        public ICommandBase CmdDelivery
        {
            get
            {
                // Each get builds a new command. The handler sets the mode flags, copies the mode
                // into AppData, refreshes the label, then calls AddQuantity(0) so the server
                // recalculates totals for delivery with the tip from Settings.OrderTip.
                return new HDCommand(() =>
                {
                    try
                    {
                        ISDeliverySelected = true;
                        // Keeps pickup the inverse of delivery.
                        IsPickUpSelected = !ISDeliverySelected;
                        AppData.IsDeliveryModeSelected = ISDeliverySelected;
                        if(SelectedAddress!=null)
                        {
                            AddressLabel = SelectedAddress.FullAddress;
                        }
                        else
                        {
                            AddressLabel = "Select Delivery Address";
                        }
                        AddQuantity(0);
                    }
                    catch (Exception e)
                    {
                    }
                });
            }
        }

        public ICommandBase CmdPickup
        {
            get
            {
                return new HDCommand(() =>
                {
                    try
                    {
                        // Same steps as CmdDelivery for pickup; AddQuantity then sends a tip of 0,
                        // because it sets the tip from the mode.
                        ISDeliverySelected = false;
                        IsPickUpSelected = !ISDeliverySelected;
                        AppData.IsDeliveryModeSelected = ISDeliverySelected;
                        if (SelectedAddress != null)
                        {
                            AddressLabel = SelectedAddress.FullAddress;
                        }
                        else
                        {
                            AddressLabel = "Select Billing Address";
                        }
                        // Pickup orders carry no tip; a cart not loaded yet has none to clear.
                        if (CartDetail != null)
                            CartDetail.tip = "0";
                        AddQuantity(0);
                    }
                    catch (Exception e)
                    {
                    }
                });
            }
        }

        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() => SendValueToXaml(0));
            }
        }
        public ICommandBase CMDAddQuantity
        {
            get
            {
                // The parameter is cast to CartProductModel, so the binding must pass the cart
                // row; its cartItemId is what goes to the server.
                return new HDCommand((o) =>
                {
                    var product = (CartProductModel)o;
                    AddQuantity(product.cartItemId);
                });
            }
        }

        public ICommandBase CMDRemoveQuantity
        {
            get
            {

                // Same as CMDAddQuantity, but asks the server to lower the quantity through
                // RemoveProduct.
                return new HDCommand((o) =>
                {
                    var product = (CartProductModel)o;
                    RemoveProduct(product.cartItemId);
                });
            }
        }

        public ICommandBase CmdPopup
        {
            get
            {
                // The parameter must not be null, since ToString is called on it to pick the
                // popup's content; closing the popup runs PopupPageviewModel_OnPopUpClosed.
                return new HDCommand(async (o) =>
                {
                    popupPageviewModel.SelectType(o.ToString());
                    await PopupNavigation.Instance.PushAsync(popupPage);
                });
            }
        }

        public ICommandBase CmdPayment
        {
            get
            {
                return new HDCommand(async () =>
                {
                    // Guests are sent to login first; a logged-in user also needs an address
                    // before the cart goes to the payment page.
                    if (Settings.LoggedUserType == LoggedUserType.GuestUser)
                    {
                        NavigationService.PushModelAsync<LoginPageViewModel>();
                    }
                    else if(SelectedAddress==null)
                    {
                        NavigationService.ShowToast("Please Select Address");
                    }
                    else
                    {
                        CheckoutCartProductAPI();
                    }
                   
                });
            }
        }

        public ICommandBase CmdSelectAddress
        {
            get
            {
                return new HDCommand(async () =>
                {
                    if (Settings.LoggedUserType == LoggedUserType.GuestUser)
                    {
                        NavigationService.PushModelAsync<LoginPageViewModel>();
                    }
                    else
                    {
                        // The mode and the current address id are handed over through static
                        // fields before the push; 0 means no address is selected.
                        DeliveryAddressPageViewModel.DeliveryTitilePickup = !ISDeliverySelected;
                        DeliveryAddressPageViewModel.SelectedAddressID = SelectedAddress == null ? 0 : SelectedAddress.id;
                        await NavigationService.PushAsync<DeliveryAddressPageViewModel>(MenuType.navmenu);
                    }
                });
            }
        }
        public ICommandBase CmdTryAgain
        {
            get
            {
                return new HDCommand(() =>
                {
                    // Sends the user back to the Home tab, for example from the empty-cart view.
                    LocalEvent.ChangedTabIndex(SideMenuOption.Home);
                });
            }
        }

        #endregion

        #region method
        /// <summary>
        /// Async void: callers cannot await it, and exceptions are swallowed here, so they show
        /// only as an empty cart view; no reply also shows the common error.
        /// </summary>
        public async void CartDetailAPI()
        {
            try
            {
                // Resets to the loading state and shows three placeholder rows flagged IsBusy
                // while the request runs.
                IsShowOtherView = true;
                IsProductAvailable = false;
                IsBusy = true;
                LstcartProduct = new List<CartProductModel>() { new CartProductModel(){ IsBusy = true }, new CartProductModel() { IsBusy = true }, new CartProductModel() { IsBusy = true } };

                // The offline return leaves the method, skipping ManageView and IsBusy = false, so
                // the placeholder rows stay on screen.
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                else
                {
                    // The request comes from GetCartDEtailRequest, which sends cartItemId 0 so no
                    // item changes.
                    var response = await orderService.GetCartDetail(GetCartDEtailRequest());

                    if (response != null)
                    {
                        if (response.status)
                        {
                            IsProductAvailable = true;
                            LstcartProduct = response.data.cartProducts;
                            CartDetail = response.data;
                            MerchantName = CartDetail.merchantName;
                            // Overwrites the count with the number of returned rows as a string;
                            // three rows give "3".
                            CartDetail.totalProductsCount = response.data.cartProducts.Count().ToString();
                            // A non-empty discountCode in the reply means a coupon is active.
                            IsCouponCodeApplied = !string.IsNullOrEmpty(CartDetail.discountCode);
                        }
                        else
                        {
                            // A failed status empties the list, so ManageView shows the no-item
                            // view.
                            LstcartProduct = null;
                        }
                    }
                    else
                    {
                        LstcartProduct = null;
                        NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                    }
                }
            }
            catch (Exception e)
            {
            }

            // Runs after a reply, a failed status or a caught exception, but not after the offline
            // return.
            ManageView();
            IsBusy = false;
        }

        public AddRemoveProductCartRequestModel GetCartDEtailRequest()
        {
            // The tip is sent only in delivery mode. The coupon is carried over from the last
            // loaded cart and is null before the first load. A missing address is sent as id 0.
            return new AddRemoveProductCartRequestModel()
            {
                customerId = Settings.LoggedDetail.userID,
                cartItemId = 0,
                tipAmount = ISDeliverySelected?Settings.OrderTip:0 ,
                isDelivery = ISDeliverySelected,
                isTakeAway = IsPickUpSelected,
                couponCode = CartDetail ==null? null: CartDetail.discountCode,
                deliveryAddressId = SelectedAddress == null ? 0 : SelectedAddress.id
            };
        }

        /// <summary>
        /// productId is a cartItemId, and 0 asks only for a recalculation. c_code, WantToRemoveCode
        /// and WantToRemoveTip let the popup apply or clear a coupon or tip in the same request.
        /// </summary>
        public async void AddQuantity(int productId, double tip = 0, string c_code = "",bool WantToRemoveCode = false , bool WantToRemoveTip = false)
        {

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            else
            {
                try
                {
                    // The loading dialog is disposed when the using block ends, whether the call
                    // returns or throws.
                    using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
                    {
                        // The tip argument is replaced here by Settings.OrderTip in delivery mode
                        // or 0 in pickup, so a value passed in does not reach the request.
                        if(ISDeliverySelected)
                        {
                            tip = Settings.OrderTip;
                        }
                        else
                        {
                            tip = 0;
                        }
                        // Coupon rules: a non-empty c_code is sent as given. An empty c_code with
                        // WantToRemoveCode sends "" to clear the coupon. Otherwise the cart's
                        // current discountCode is kept, which is null if no cart is loaded.
                        // WantToRemoveTip forces the tip to 0.
                        var response = await orderService.AddQuantityToProduct(new AddRemoveProductCartRequestModel()
                        {
                            customerId = Settings.LoggedDetail.userID,
                            cartItemId = productId,
                            tipAmount = WantToRemoveTip ? 0 : tip,
                            couponCode = String.IsNullOrEmpty(c_code) == true ? (WantToRemoveCode ? "" : CartDetail?.discountCode) : c_code,
                            deliveryAddressId = SelectedAddress != null ? SelectedAddress.id : 0,
                            isDelivery = ISDeliverySelected,
                            isTakeAway = IsPickUpSelected
                        });
                        if (response != null)
                        {
                            if (response.status)
                            {

                                // Vibrates only when an item changed, not for recalculations with
                                // productId 0.
                                if (productId != 0)
                                {
                                    AppData.VibrateDevice(1);
                                }
                                LstcartProduct = response.data.cartProducts;
                                CartDetail = response.data;
                            }
                            else
                            {
                                // On a failed status the server message is shown and the current
                                // list and totals stay as they are.
                                NavigationService.ShowToast(response.message);
                            }
                        }
                        else
                        {
                            NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                        }
                    }

                }
                catch (Exception e)
                {

                }
            }
            // Updates the layout and cart count after a reply or a caught exception; the offline
            // return skips it.
            ManageView();
        }

        public async void  RemoveProduct(int productId)
        {
            try
            {

                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                else
                {
                    using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
                    {
                        // The same tip rule as AddQuantity: the stored tip in delivery mode, 0 for
                        // pickup.
                        double tip = 0;
                        if (ISDeliverySelected)
                        {
                            tip = Settings.OrderTip;
                        }
                        // The coupon is read from CartDetail directly, so this expects a loaded
                        // cart; an exception here is caught below.
                        var response = await orderService.RemoveQuantityFromProduct(new AddRemoveProductCartRequestModel()
                        {
                            customerId = Settings.LoggedDetail.userID,
                            cartItemId = productId,
                            deliveryAddressId = SelectedAddress != null ? SelectedAddress.id : 0,
                            isDelivery = ISDeliverySelected,
                            isTakeAway = IsPickUpSelected,
                            couponCode = CartDetail.discountCode,
                            tipAmount = tip
                        });
                        if (response != null)
                        {
                            if (response.status)
                            {
                                if (productId != 0)
                                {
                                    AppData.VibrateDevice(1);
                                }
                                // Assigning null first means the next assignment always differs
                                // from the stored value, so the list binding is refreshed.
                                LstcartProduct = null;
                                LstcartProduct = response.data.cartProducts;
                                CartDetail = response.data;
                            }
                            else
                            {
                                // Unlike AddQuantity, a failed status here empties the list and
                                // switches to the no-item view.
                                LstcartProduct = null;
                            }
                        }
                        else
                        {
                            LstcartProduct = null;
                            NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);

                        }
                    }
                }

            }
            catch (Exception e)
            {
            }
            ManageView();
        }
        public void ManageView()
        {
            // Null and empty lists are treated alike: the no-item view shows and the cart badge
            // count becomes 0.
            if (LstcartProduct == null || LstcartProduct.Count == 0)
            {
                IsShowNoItem = true;
                IsShowOtherView = false;
                Settings.CartCount = 0;
            }
            else
            {
                // Only this branch clears IsBusy; CartDetailAPI clears it itself after calling
                // this.
                IsBusy = false;
                IsShowNoItem = false;
                IsShowOtherView = true;
                // The count is the number of list entries, so two rows give 2 whatever their
                // quantities.
                Settings.CartCount = LstcartProduct.Count;
            }
        }


        /// <summary>
        /// A tip or promo code from the popup recalculates the cart (productId 0).
        /// </summary>
        private void PopupPageviewModel_OnPopUpClosed(string type, double price, string promocode, bool WantToRemoveCode, bool WantToRemoveTip, ButtonType buttonType)
        {
            // Routes the popup result into a recalculation; type and buttonType are not used for
            // it.
            AddQuantity(0, price, promocode, WantToRemoveCode, WantToRemoveTip);
        }

        public async void CheckoutCartProductAPI()
        {
            try
            {
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                else
                {
                    // No order is placed here. The cart totals, address, CheckoutDetails and a
                    // prepared checkout request go to PaymentPageViewModel. Building the request
                    // needs CartDetail and SelectedAddress to be non-null, and CmdPayment checks
                    // only the address.
                    await NavigationService.PushAsync<PaymentPageViewModel>(new CustomOrderModel()
                    {
                        CartDetail = CartDetail,
                        SelectedAddress = SelectedAddress,
                        OrderDetail = CheckoutDetails,
                        CheckoutCartRequest = CheckoutCartRequest(),
                    });

                }

            }
            catch (Exception e)
            {
            }


        }

        public CheckoutCartProductRequestModel CheckoutCartRequest()
        {
            // One address id is used for both billing and delivery. Charges, tax, tip, discount
            // and totals come from the server-computed CartDetail and are not recomputed here,
            // while packing charges, dining, special notes and order date are fixed values.
            return new CheckoutCartProductRequestModel()
            {
                customerId = Settings.LoggedDetail.userID,
                couponCode = CartDetail.discountCode,
                additionalComments = TxtOrderComment,
                agentComments = "",
                billingAddressId = SelectedAddress.id,
                deliveryAddressId = SelectedAddress.id,
                specialNotes = "",
                isDelivery = ISDeliverySelected,
                isTakeAway = IsPickUpSelected,
                isDinning = false,
                deliveryCharges = CartDetail.deliveryCharges,
                packingCharges = "0.00",
                tax = CartDetail.tax,
                tip = CartDetail.tip,
                discountAmount = CartDetail.totalDiscount,
                subtotal = CartDetail.subtotal,
                total = CartDetail.total,
                restnCookId = Settings.MerchantId,

                orderDate = ""
            };
        }

        public async void GetAllAddress()
        {
            try
            {
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                else
                {
                    // An address that is already selected is kept and only its label refreshed;
                    // the address list is fetched only when nothing is selected.
                    if (SelectedAddress == null)
                    {
                        var response = await addressService.GetAllAddress(new AddressRequestModel()
                        {
                            customerId = Settings.LoggedDetail.userID,
                        });
                        if (response != null)
                        {
                            if (response.status)
                            {
                                if (response.data != null && response.data.Count > 0)
                                {
                                    // Prefers the address marked setAsDefault; for a list [A, B
                                    // default, C] this gives B.
                                    SelectedAddress = response.data.Find(s => s.setAsDefault == true);
                                    if (SelectedAddress != null)
                                    {
                                        AddressLabel = SelectedAddress.FullAddress;
                                    }
                                    else
                                    {
                                        // With no default the last entry is taken; for [A, B, C]
                                        // that is C. The list is known to be non-empty here, so
                                        // the result is not null.
                                        SelectedAddress = response.data.LastOrDefault();
                                        AddressLabel = SelectedAddress.FullAddress;
                                    }

                                }
                                else
                                {
                                    // An empty list clears the selection and resets the label for
                                    // the current mode.
                                    SelectedAddress = null;
                                    AddressLabel = ISDeliverySelected ? "Select Delivery Address" : "Select Billing Address";
                                }
                            }
                            else
                            {
                                SelectedAddress = null;
                            }

                        }
                        else
                        {
                            SelectedAddress = null;
                        }


                    }
                    else
                    {
                        AddressLabel = SelectedAddress.FullAddress;
                    }

                }
            }
            catch (Exception e)
            {

            }
            // The cart is reloaded after every path except the offline return, so totals match the
            // chosen address.
            CartDetailAPI();
        }
        #endregion
    }
}
