/*
 * Backs a product detail screen: it takes a product from navigation, loads that product's detail
 * from the product service, and turns its attribute groups into expandable groups. It lets the
 * user toggle attribute values and change the quantity, then posts the selection to the cart
 * through the order service. InitWithNavParam must set SelectedProduct before GetProductDetail
 * runs, because the request reads its itemId. ProductDetail must be loaded before the option,
 * quantity, validation and cart code run, because they read it directly. The static
 * IsRestAvailable decides whether the stock limit and quantity box apply. The attribute values'
 * isPreSelected flags are the shared state: CmdChangePackSize writes them, and IsValidToAddToCart
 * and AddToCart read them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Product;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.Product;
using Synelin.Helpers;
using Synelin.View.Home;
using Synelin.Data.Order;
using Xamarin.Essentials;
using System.Linq;
using Acr.UserDialogs;

namespace Synelin.ViewModel
{
    public class ProductDetailPageViewModel : NavigableViewModel, IProductDetailPageViewModel
    {
        #region --------------- Property Declarations -------------------

        /// <summary>
        /// The product received through navigation; its itemId identifies the product in both the
        /// detail request and the cart request.
        /// </summary>
        private Products _selectedProduct;
        /// <summary>
        /// The loaded detail; its productProductAttributes groups hold the value objects whose
        /// isPreSelected flags record the user's choices.
        /// </summary>
        private ProductDetail _productDetail;
        private readonly IProductService productService;
        private readonly IOrderService orderService;
        /// <summary>
        /// Starts as an empty collection, so bindings have a list before any detail is loaded;
        /// GetProductDetail replaces it with a new one.
        /// </summary>
        private ObservableCollection<CourseModelGroup> _lstProductAtt = new ObservableCollection<CourseModelGroup>();
        public Products SelectedProduct
        {
            get => _selectedProduct;
            set
            {
                if (Equals(_selectedProduct, value))
                {
                    return;
                }
                _selectedProduct = value;

                OnPropertyChanged(nameof(SelectedProduct));
            }
        }

        public ProductDetail ProductDetail
        {
            get { return _productDetail; }
            set
            {
                if (Equals(_productDetail, value))
                {
                    return;
                }
                _productDetail = value;
                // Every read of a command property builds a new HDCommand, so raising change for
                // those names makes bindings fetch fresh commands.
                OnPropertyChanged(nameof(CmdChangePackSize));
                OnPropertyChanged(nameof(CmdAddProductCount));
                OnPropertyChanged(nameof(ProductDetail));
            }
        }

        public ObservableCollection<CourseModelGroup> LstProductAtt
        {
            get { return _lstProductAtt; }
            set
            {
                if (Equals(LstProductAtt, value))
                {
                    return;
                }
                _lstProductAtt = value;

                OnPropertyChanged(nameof(LstProductAtt));
            }
        }

        /// <summary>
        /// Static, so one value is shared by every instance; GetProductDetail reads it to choose
        /// between stock handling and the closed state.
        /// </summary>
        public static bool IsRestAvailable { get; set; } = true;

        /// <summary>
        /// When true, CmdAddProductCount caps the quantity at ProductDetail.quantity.
        /// </summary>
        private bool _isAllowedToManageQty;
        public bool IsAllowedToManageQty
        {
            get => _isAllowedToManageQty;
            set
            {
                if (_isAllowedToManageQty == value)
                {
                    return;
                }
                _isAllowedToManageQty = value;
                OnPropertyChanged(nameof(CmdAddProductCount));
                OnPropertyChanged(nameof(IsAllowedToManageQty));
            }
        }

        private bool _IsShowAddQtyBox = true;
        public bool IsShowAddQtyBox
        {
            get => _IsShowAddQtyBox;
            set
            {
                if (_IsShowAddQtyBox == value)
                {
                    return;
                }
                _IsShowAddQtyBox = value;
                OnPropertyChanged(nameof(IsShowAddQtyBox));
            }
        }

        /// <summary>
        /// Starts at 1, and CmdSubtractCount never lowers it below 1; AddToCart sends it as the
        /// requested quantity.
        /// </summary>
        private int _productquantity = 1;
        public int productquantity
        {
            get => _productquantity;
            set
            {
                if (_productquantity == value)
                {
                    return;
                }
                _productquantity = value;
                OnPropertyChanged(nameof(CmdAddProductCount));
                OnPropertyChanged(nameof(CmdSubtractCount));
                OnPropertyChanged(nameof(productquantity));
            }
        }

        private string _buttonText;

        public string ButtonText
        {
            get => _buttonText;
            set
            {
                if (string.Equals(_buttonText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _buttonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }

        #endregion

        #region ------------- Constructor ---------------

        public ProductDetailPageViewModel(INavigationService navigationService, IProductService productService, IOrderService orderService)
            : base(navigationService)
        {
            this.productService = productService;
            this.orderService = orderService;
        }
        #endregion

        #region ---------- Overrides -----------------

        /// <summary>
        /// A parameter that is not a Products makes the cast throw; the exception is swallowed and
        /// SelectedProduct keeps its previous value.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            try
            {
                SelectedProduct = (Products)navParam;
            }
            catch (Exception ex)
            {
            }
        }

        public override void Dispose()
        {
        }
        #endregion

        #region -------------- Commands --------------

        public ICommandBase CmdBack => new HDCommand(() =>
        {
            NavigationService.PopAsync();
        });

        public ICommandBase CmdAddToCart => new HDCommand(() =>
        {
            AddToCart();
        });

        /// <summary>
        /// The parameter is the tapped value. Its productAttributeMappingId, copied onto it by
        /// GetProductDetail, finds its group. In a multi-selection group the value just flips. In a
        /// single-selection group, tapping the selected value clears it, tapping another moves the
        /// selection there, and with nothing selected the tapped value becomes selected. Example: A
        /// is selected and B is tapped, so A goes false and B goes true.
        /// </summary>
        public ICommandBase CmdChangePackSize => new HDCommand(o =>
        {
            var selectedSubAtt = (ProductAttribute)o;
            var prodAtt = ProductDetail.productProductAttributes.Find(a => a.productAttributeMappingId == selectedSubAtt.productAttributeMappingId);
            if (prodAtt != null)
            {
                if (prodAtt.attributeMultiSelection)
                {
                    selectedSubAtt.isPreSelected = !selectedSubAtt.isPreSelected;
                }
                else
                {
                    // Find returns only the first preselected value in the group.
                    var selectedAttriubte = prodAtt.productAttribute.Find(b => b.isPreSelected);
                    if (selectedAttriubte != null)
                    {
                        if (selectedSubAtt.productAttributeValueId == selectedAttriubte.productAttributeValueId)
                        {
                            selectedAttriubte.isPreSelected = false;
                        }
                        else
                        {
                            selectedAttriubte.isPreSelected = false;
                            selectedSubAtt.isPreSelected = true;
                        }
                    }
                    else
                    {
                        selectedSubAtt.isPreSelected = true;
                    }
                }
            }
        });

        /// <summary>
        /// With stock tracking, the count grows only while stock exceeds it. With stock 3 and count
        /// 3, a toast reports the limit instead. Without tracking there is no upper bound.
        /// </summary>
        public ICommandBase CmdAddProductCount => new HDCommand(() =>
        {
            // Add count
            if (IsAllowedToManageQty)
            {
                if (ProductDetail.quantity > productquantity)
                {
                    productquantity++;
                }
                else
                {
                    NavigationService.ShowToast($"There is only {ProductDetail.quantity} Quantitys available");
                }
            }
            else
            {
                productquantity++;           
            }

        });

        public ICommandBase CmdSubtractCount => new HDCommand(() =>
        {
            if (productquantity > 1)
            {
                productquantity--;
            }
        });

        /// <summary>
        /// Switches the side menu to the cart tab first, so the root page shows the cart after the
        /// pop.
        /// </summary>
        public ICommandBase CmdCart => new HDCommand(async () =>
        {
            LocalEvent.ChangedTabIndex(SideMenuOption.Cart);
            await NavigationService.PopToRootAsync();
        });

        /// <summary>
        /// Expanding copies the group's values into the collection, and collapsing empties it. The
        /// values themselves live on in ProductAttribute.productAttribute, so their selections
        /// survive a collapse.
        /// </summary>
        public ICommandBase CmdExpand => new HDCommand(o =>
        {
            var courseModelGroup = (CourseModelGroup)o;
            courseModelGroup.Expanded = !courseModelGroup.Expanded;
            if (courseModelGroup.Expanded)
            {
                foreach (var obj in courseModelGroup.ProductAttribute.productAttribute)
                {
                    courseModelGroup.Add(obj);
                }
            }
            else
            {
                courseModelGroup.Clear();
            }
        });

        #endregion

        #region  ------- Methods --------
        /// <summary>
        /// Declared async void, so callers cannot await it or see its failures. Every exception is
        /// caught here and shown as a generic toast. The network check runs first, so no request is
        /// made while offline.
        /// </summary>
        public async void GetProductDetail()
        {
            try
            {
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                // The loading dialog stays up for the request and processing, and is removed when
                // the using block ends, including on return or exception.
                using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
                {
                    var response = await productService.GetProductDetailByProductId(new ProductDetailByProdcutIdRequestModel
                    {
                        custId = Settings.LoggedDetail.userID,
                        restnCookId = Settings.MerchantId,
                        productId = SelectedProduct.itemId
                    });
                    if (response != null && response.status)
                    {
                        ProductDetail = response.data;
                        // A product with no options may come without its list; it counts as empty.
                        ProductDetail.productProductAttributes = ProductDetail.productProductAttributes ?? new List<ProductProductAttribute>();

                        if (IsRestAvailable)
                        {
                            // The quantity box is hidden only when stock is tracked and the
                            // quantity is 0. Untracked products leave IsShowAddQtyBox at its
                            // previous value.
                            IsAllowedToManageQty = ProductDetail.trackInventory;

                            if (IsAllowedToManageQty)
                            {
                                IsShowAddQtyBox = ProductDetail.quantity > 0;
                            }

                            // Set while open regardless of stock; the closed branch uses a
                            // different text and also hides the quantity box.
                            ButtonText = AppData.GetStringFromLocalResource("NB.APP.ItemDetails.NoQty");
                        }
                        else
                        {
                            IsShowAddQtyBox = false;
                            ButtonText = AppData.GetStringFromLocalResource("NB.APP.ItemDetails.RestClosed");
                        }

                        // The group's multi-selection flag and mapping id are copied onto each
                        // value, so CmdChangePackSize can find the group from a tapped value
                        // alone. Values are then sorted by displayOrder within each group, and the
                        // groups are sorted last.
                        if (ProductDetail.productProductAttributes != null && ProductDetail.productProductAttributes.Count > 0)
                        {
                            foreach (var att in ProductDetail.productProductAttributes)
                            {
                                foreach (var att1 in att.productAttribute)
                                {
                                    att1.attributeMultiSelection = att.attributeMultiSelection;
                                    att1.productAttributeMappingId = att.productAttributeMappingId;
                                }
                                att.productAttribute = att.productAttribute.OrderBy(o => o.displayOrder).ToList();
                            }
                            ProductDetail.productProductAttributes = ProductDetail.productProductAttributes.OrderBy(o => o.displayOrder).ToList();
                        }
                        // Assigning a fresh collection raises one change for LstProductAtt; each
                        // group is built expanded, so all values show at once.
                        LstProductAtt = new ObservableCollection<CourseModelGroup>();
                        foreach (var productProductAttribute in ProductDetail.productProductAttributes)
                        {
                            LstProductAtt.Add(new CourseModelGroup(productProductAttribute, true));
                        }
                    }
                    else
                    {
                        NavigationService.ShowToast(response?.message ?? CommonMessage.Common_Error_Msg);
                    }
                }
            }

            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
        }

        /// <summary>
        /// Also async void. isRestnCookChanged is false for a normal tap and true only on the retry
        /// after the user confirms a 409 response. Validation runs before the network check, so
        /// missing required choices are reported even when offline.
        /// </summary>
        public async void AddToCart(bool isRestnCookChanged = false)
        {
            try
            {
                if (!IsValidToAddToCart())
                {
                    return;
                }
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet,ErrorMessage.NoInternet);
                    return;
                }
                // Collects the preselected values from every group into one flat list; a group
                // with none adds nothing.
                List<ProductAttribute> selectedAtt = new List<ProductAttribute>();
                foreach (var prodAtt in ProductDetail.productProductAttributes)
                {
                    var getSelectedAttributes = prodAtt.productAttribute.FindAll(a => a.isPreSelected);
                    if (getSelectedAttributes != null)
                    {
                        selectedAtt.AddRange(getSelectedAttributes);
                    }
                }
                using (UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
                {
                    var response = await orderService.AddProductToCart(new AddProductToCartRequestModel
                    {
                        customerId = Settings.LoggedDetail.userID,
                        productId = SelectedProduct.itemId,
                        quantity = productquantity, // Added Quantity
                        productAttributes = selectedAtt.Count == 0 ? null : selectedAtt,
                        isRestnCookChanged = isRestnCookChanged
                    });
                    // A null response shows a generic error dialog and adds nothing.
                    if (response == null)
                    {                       
                        NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                        return;
                    }

                    if (!response.status)
                    {
                        // Status 409 asks the user to confirm. Continue calls this method again
                        // with isRestnCookChanged true without awaiting it, and Cancel ends here.
                        // Any other failure shows the server's message as a toast.
                        if (response.status_code == 409)
                        {
                            if (await NavigationService.ShowMessage("", response.message,
                                "Continue", "Cancel"))
                            {
                                AddToCart(true);
                                return;
                            }
                        }
                        else
                        {                            
                            NavigationService.ShowToast(response.message);
                        }
                        return;
                    }
                    else
                    {
                        AppData.VibrateDevice(1);
                        // CartCount becomes the number of product lines in the returned cart, not
                        // the sum of their quantities.
                        Settings.CartCount = response.data.cartProducts.Count;
                    }
                }

            }
            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
        }

        /// <summary>
        /// Builds one "Please Select" message for each required group with no preselected value and
        /// shows them all together in one dialog. It returns true only when the list is empty, so
        /// optional groups never block adding to the cart.
        /// </summary>
        public bool IsValidToAddToCart()
        {
            List<string> validation = new List<string>();

            foreach (var prodAtt in ProductDetail.productProductAttributes)
            {
                if (prodAtt.isRequired)
                {
                    var getSelectedAttributes = prodAtt.productAttribute.FindAll(a => a.isPreSelected);
                    if (getSelectedAttributes == null || getSelectedAttributes.Count == 0)
                    {
                        validation.Add("Please Select " + prodAtt.attributeName);
                    }
                }
            }
            if (validation.Count != 0)
            {
                NavigationService.ShowMessage("",AppData.GetErrorMessage(validation),CommonMessage.CommonAcceptButton);
            }
            return validation.Count == 0;
        }

        #endregion

        #region ------------- Public Class ------------------

        /// <summary>
        /// An observable collection of one attribute group's values: its items are the rows shown
        /// under the group header, and they are present only while Expanded is true.
        /// </summary>
        public class CourseModelGroup : ObservableCollection<ProductAttribute>, INotifyPropertyChanged
        {
            bool _expanded;
            private string _title;
            private string _lengthTime;
            private ProductProductAttribute _productAttribute;

            public string Title
            {
                get => _title;
                set
                {
                    if (string.Equals(_title, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }

            public string LengthTime
            {
                get => _lengthTime;
                set
                {
                    if (string.Equals(_lengthTime, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    _lengthTime = value;
                    OnPropertyChanged(nameof(LengthTime));
                }
            }

            public ProductProductAttribute ProductAttribute
            {
                get { return _productAttribute; }
                set
                {
                    if (Equals(_productAttribute, value))
                    {
                        return;
                    }
                    _productAttribute = value;

                    OnPropertyChanged(nameof(ProductAttribute));
                }
            }

            /// <summary>
            /// A change raises StateIcon too, since that property is computed from Expanded.
            /// </summary>
            public bool Expanded
            {
                get { return _expanded; }
                set
                {
                    if (_expanded != value)
                    {
                        _expanded = value; OnPropertyChanged(nameof(Expanded));
                        OnPropertyChanged(nameof(StateIcon));
                    }
                }
            }

            public string StateIcon
            {
                get
                {
                    // Returns the icon name for the current state: minus when expanded, plus when
                    // collapsed.
                    return Expanded ? "icMinusBlack" : "icPlusBlack";
                }
            }

            /// <summary>
            /// Title comes from the group's attributeName. When expanded is true, all of the
            /// group's values are added as items, in their current list order.
            /// </summary>
            public CourseModelGroup(ProductProductAttribute ProductAttribute, bool expanded = false) : base()
            {
                this.ProductAttribute = ProductAttribute;
                this.Title = ProductAttribute.attributeName;
                this.Expanded = expanded;
                if (expanded)
                {
                    foreach (var attribute in this.ProductAttribute.productAttribute)
                    {
                        this.Add(attribute);
                    }
                }
            }
            /// <summary>
            /// The class lists INotifyPropertyChanged itself, so subscribers through that interface
            /// attach to this event. Notifications raised by the base collection go to its own
            /// separate event, while item changes still arrive through CollectionChanged.
            /// </summary>
            public new event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
