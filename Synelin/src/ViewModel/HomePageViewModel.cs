/*
 * Drives a home screen that loads banners, business categories, top-rated restaurants, favourites
 * and offers through injected services and exposes them as bindable lists, heights and flags. Each
 * loader first swaps its list for placeholder items marked IsBusy and checks the network. It then
 * awaits its service and puts either the returned data or an empty list in place. Most loaders
 * finish by calling a Manage method that collapses or shows the section from the final count. The
 * delivery or pickup mode and the selected category decide the restaurant type and the category
 * filter put into each request. The constructor starts a location sync and subscribes to a
 * location-changed message that Dispose removes, and the loaders are async void, so callers start
 * them without waiting for their results.
 */
using QuanoTec.Data.Category;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using Synelin.Commands;
using Synelin.Abstractions;
using Synelin.Data.Base;
using Synelin.Data.Favourite;
using Synelin.Data.Restaurants;
using Synelin.View.Common;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Abstractions.Category;
using Synelin.Service.Abstractions.Favourite;
using Synelin.Base;
using Synelin.Data.Home;
using Xamarin.Forms;
using Synelin.View.Home;
using Synelin.View.Search;

namespace Synelin.ViewModel
{
    public class HomePageViewModel : NavigableViewModel, IHomePageViewModel
    {
        #region Variable

        /// <summary>
        /// These public fields are set to false when a load starts and to true only on a successful
        /// response. Unlike the properties below, they raise no change notification.
        /// </summary>
        public bool IsBannerAvailable = false;
        public bool IsBuisnessCategoryAvailable = false;
        public bool IswishList = false;
        /// <summary>
        /// Starts true, and the successful branches of the loaders set it to false. No shown code
        /// sets it back to true.
        /// </summary>
        bool _isBusy = true;
        /// <summary>
        /// Every property setter in this region returns early when the value is unchanged, so
        /// bindings are notified only on a real change.
        /// </summary>
        public bool IsBusy { get { return _isBusy; } set { if (_isBusy == value) return; _isBusy = value; OnPropertyChanged(nameof(IsBusy)); } }
        int _currentPosition;
        /// <summary>
        /// Index of the banner the carousel shows. GetBanners resets it to 0 and the banner timer
        /// advances it.
        /// </summary>
        public int CurrentPosition { get { return _currentPosition; } set { if (_currentPosition == value) return; _currentPosition = value; OnPropertyChanged(nameof(CurrentPosition)); } }
        bool _isOfferList = true;
        public bool IsOfferList { get { return _isOfferList; } set { if (_isOfferList == value) return; _isOfferList = value; OnPropertyChanged(nameof(IsOfferList)); } }
        bool _isBuisnessCategoryList = true;
        public bool IsBuisnessCategoryList { get { return _isBuisnessCategoryList; } set { if (_isBuisnessCategoryList == value) return; _isBuisnessCategoryList = value; OnPropertyChanged(nameof(IsBuisnessCategoryList)); } }
        /// <summary>
        /// The section heights start at their shown sizes (250, 320, 320). The Manage methods set
        /// them to 0 to collapse a section that has no items.
        /// </summary>
        int _favHeight = 250;
        public int FavHeight { get { return _favHeight; } set { if (_favHeight == value) return; _favHeight = value; OnPropertyChanged(nameof(FavHeight)); } }
        int _offHeight = 320;
        public int OffHeight { get { return _offHeight; } set { if (_offHeight == value) return; _offHeight = value; OnPropertyChanged(nameof(OffHeight)); } }
        int _categoryViewHight = 320;
        public int CategoryViewHight { get { return _categoryViewHight; } set { if (_categoryViewHight == value) return; _categoryViewHight = value; OnPropertyChanged(nameof(CategoryViewHight)); } }
        bool _isfavourites = true;
        public bool Isfavourites { get { return _isfavourites; } set { if (_isfavourites == value) return; _isfavourites = value; OnPropertyChanged(nameof(Isfavourites)); } }
        bool _isDeliverySelected = true;
        /// <summary>
        /// Besides its own change, this setter raises changes for CmdDelivery, CmdPickup and
        /// CmdRefresh. Their getters build a new HDCommand on each read, so bindings pick up fresh
        /// command objects.
        /// </summary>
        public bool ISDeliverySelected { get { return _isDeliverySelected; } set { if (_isDeliverySelected == value) return; _isDeliverySelected = value; OnPropertyChanged(nameof(CmdDelivery)); OnPropertyChanged(nameof(CmdPickup)); OnPropertyChanged(nameof(CmdRefresh)); OnPropertyChanged(nameof(ISDeliverySelected)); } }
        bool _isPickUpSelected;
        /// <summary>
        /// The two mode commands keep this the opposite of ISDeliverySelected. It starts false
        /// while delivery starts true.
        /// </summary>
        public bool IsPickUpSelected { get { return _isPickUpSelected; } set { if (_isPickUpSelected == value) return; _isPickUpSelected = value; OnPropertyChanged(nameof(IsPickUpSelected)); } }
        bool _isTopRatedRestaurantsAvailable = false;
        public bool IsTopRatedRestaurantsAvailable { get { return _isTopRatedRestaurantsAvailable; } set { if (_isTopRatedRestaurantsAvailable == value) return; _isTopRatedRestaurantsAvailable = value; OnPropertyChanged(nameof(IsTopRatedRestaurantsAvailable)); } }
        BuisnessCategory _selectedCategory;
        /// <summary>
        /// Null means no category filter. The request builders turn a non-null value into its id
        /// string for merchantCategoryIds, and the setter also re-raises both category commands.
        /// </summary>
        public BuisnessCategory SelectedCategory { get { return _selectedCategory; } set { if (Equals(_selectedCategory, value)) return; _selectedCategory = value; OnPropertyChanged(nameof(CmdCategorySelect)); OnPropertyChanged(nameof(CmdCategoryUnselect)); OnPropertyChanged(nameof(SelectedCategory)); } }
        bool _isShowNoRestView = false;
        public bool IsShowNoRestView { get { return _isShowNoRestView; } set { if (_isShowNoRestView == value) return; _isShowNoRestView = value; OnPropertyChanged(nameof(IsShowNoRestView)); } }
        List<BuisnessCategory> _lstCategoty;
        /// <summary>
        /// List&lt;T&gt; and ObservableCollection&lt;T&gt; use reference Equals, so assigning any
        /// new instance, even an empty one, notifies the view. Reassigning the same instance does
        /// not.
        /// </summary>
        public List<BuisnessCategory> LstCategoty { get { return _lstCategoty; } set { if (Equals(LstCategoty, value)) return; _lstCategoty = value; OnPropertyChanged(nameof(LstCategoty)); } }
        List<Restaurant> _lstRatedRestaurants;
        public List<Restaurant> LstRatedRestaurants { get { return _lstRatedRestaurants; } set { if (Equals(LstRatedRestaurants, value)) return; _lstRatedRestaurants = value; OnPropertyChanged(nameof(LstRatedRestaurants)); } }
        ObservableCollection<Restaurant> _lstFavourite;
        public ObservableCollection<Restaurant> LstFavourite { get { return _lstFavourite; } set { if (Equals(LstFavourite, value)) return; _lstFavourite = value; OnPropertyChanged(nameof(LstFavourite)); } }
        List<Restaurant> _listOffers;
        public List<Restaurant> ListOffers { get { return _listOffers; } set { if (Equals(ListOffers, value)) return; _listOffers = value; OnPropertyChanged(nameof(ListOffers)); } }
        List<Banner> _lstBanner;
        public List<Banner> LstBanner { get { return _lstBanner; } set { if (Equals(LstBanner, value)) return; _lstBanner = value; OnPropertyChanged(nameof(LstBanner)); } }
        bool _isshowIndicator;
        public bool IsshowIndicator { get { return _isshowIndicator; } set { if (_isshowIndicator == value) return; _isshowIndicator = value; OnPropertyChanged(nameof(IsshowIndicator)); } }
        bool _isShowBannerView = true;
        public bool IsShowBannerView { get { return _isShowBannerView; } set { if (_isShowBannerView == value) return; _isShowBannerView = value; OnPropertyChanged(nameof(IsShowBannerView)); } }
        string _currentAddress;
        public string CurrentAddress { get { return _currentAddress; } set { if (string.Equals(_currentAddress, value, StringComparison.Ordinal)) return; _currentAddress = value; OnPropertyChanged(nameof(CurrentAddress)); } }
        string _txtRestSearch;
        /// <summary>
        /// Also re-raises CmdRestaurantSearch, whose action sends the current text.
        /// </summary>
        public string TxtRestSearch { get { return _txtRestSearch; } set { if (string.Equals(_txtRestSearch, value, StringComparison.Ordinal)) return; _txtRestSearch = value; OnPropertyChanged(nameof(CmdRestaurantSearch)); OnPropertyChanged(nameof(TxtRestSearch)); } }
        bool _isRestFav = true;
        public bool IsRestFav { get { return _isRestFav; } set { if (_isRestFav == value) return; _isRestFav = value; OnPropertyChanged(nameof(IsRestFav)); } }
        bool _isOfferAvailable = false;
        public bool IsOfferAvailable { get { return _isOfferAvailable; } set { if (_isOfferAvailable == value) return; _isOfferAvailable = value; OnPropertyChanged(nameof(IsOfferAvailable)); } }
        bool _isRefreshing = false;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Guards the single location-changed subscription made in the constructor.
        /// </summary>
        bool EventReged = false;

        /// <summary>
        /// Services supplied by the constructor and used only by the loaders below.
        /// </summary>
        IHomeService homeService;
        IBannerService bannerService;
        ICategoryService categoryService;
        IWishService wishService;
        #endregion

        #region Contructor
        /// <summary>
        /// GetCurrentLocation is started without await, so the constructor returns while the
        /// location sync and address lookup are still running, and CurrentAddress is filled in
        /// later.
        /// </summary>
        public HomePageViewModel(Abstractions.INavigationService navigationService, IBannerService bannerService, IHomeService homeService, ICategoryService categoryService, IWishService wishService) : base(navigationService)
        {
            this.bannerService = bannerService;
            this.homeService = homeService;
            this.categoryService = categoryService;
            this.wishService = wishService;
            
            GetCurrentLocation();

            // EventReged is an instance field that starts false, so this check passes once per
            // constructed view model. Each instance adds its own subscription to the
            // location-changed message, as itself, so it is let go with its page.
            if (!EventReged)
            {
                EventReged = true;
                // The second string carried by the message becomes the new address. Banners,
                // top-rated restaurants and categories are then reloaded for the current mode, but
                // favourites are not.
                MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.RefreshDataWhenLocationChanged, (a,  b) =>
                {

                    SearchPage.IsRefreshData = true;
                    CurrentAddress = b;
                    GetBanners();
                    GetTopRatedRestaurantsAPI(ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
                    GetBuisnessCategory(ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
                });
            }
           
            
        }
        #endregion

        #region Dispose
        public override void Dispose()
        {
            // Undoes the constructor's subscription, so a disposed view model no longer reloads on
            // location changes.
            MessagingCenter.Unsubscribe<string, string>(this, NotificarionCenter.RefreshDataWhenLocationChanged);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read builds a new command. Choosing delivery stores the mode in AppData and reloads
        /// top-rated restaurants and categories. A selected category stays in place and still
        /// filters the new request.
        /// </summary>
        public Synelin.Abstractions.ICommandBase CmdDelivery
        {
            get
            {
                return new HDCommand(() =>
                {
                    try
                    {
                        ISDeliverySelected = true;
                        IsPickUpSelected = false;
                        AppData.IsDeliveryModeSelected = ISDeliverySelected;
                        GetTopRatedRestaurantsAPI(RestaurantType.Delivery);
                        GetBuisnessCategory(RestaurantType.Delivery);
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Mirror of CmdDelivery for pickup, which maps to RestaurantType.TakeAway.
        /// </summary>
        public Synelin.Abstractions.ICommandBase CmdPickup
        {
            get
            {
                return new HDCommand(() =>
                {
                    try
                    {
                        ISDeliverySelected = false;
                        IsPickUpSelected = true;
                        AppData.IsDeliveryModeSelected = ISDeliverySelected;
                        GetTopRatedRestaurantsAPI(RestaurantType.TakeAway);
                        GetBuisnessCategory(RestaurantType.TakeAway);
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Passes 0, which removes the restaurant from favourites without consulting the server's
        /// isRemoved flag. The parameter must be a Restaurant or the cast throws.
        /// </summary>
        public Synelin.Abstractions.ICommandBase CmdwishFav
        {
            get
            {
                return new HDCommand((o) =>
                {
                    AddRemoveFavouriteAPI((Restaurant)o, 0);
                });
            }
        }

        /// <summary>
        /// Passes 1, which adds or removes the restaurant according to the isRemoved value the
        /// server returns.
        /// </summary>
        public Synelin.Abstractions.ICommandBase Cmdwish
        {
            get
            {
                return new HDCommand((o) =>
                {
                    AddRemoveFavouriteAPI((Restaurant)o, 1);
                });
            }
        }

        /// <summary>
        /// Toggles a single selection. With nothing selected, tapping A selects it. Tapping A again
        /// clears it to null. Tapping B while A is selected clears A's flag and selects B.
        /// </summary>
        public Synelin.Abstractions.ICommandBase CmdCategorySelect
        {
            get
            {
                return new HDCommand((o) =>
                {
                    if (SelectedCategory == null)
                    {
                        SelectedCategory = (BuisnessCategory)o;
                        SelectedCategory.IsSelected = true;
                    }
                    else
                    {
                        // The old category's flag is cleared first, so at most one category
                        // carries IsSelected.
                        SelectedCategory.IsSelected = false;
                        // Matching is by id, so a different instance with the same id counts as
                        // the same category.
                        if (SelectedCategory.id == ((BuisnessCategory)o).id)
                        {
                            SelectedCategory = null;
                        }
                        else
                        {
                            SelectedCategory = (BuisnessCategory)o;
                            SelectedCategory.IsSelected = true;
                        }

                    }
                    // Reloads with RestaurantType.All, not the current delivery or pickup mode, so
                    // the filtered list covers every type.
                    GetTopRatedRestaurantsAPI(RestaurantType.All);
                });
            }
        }

        /// <summary>
        /// Does nothing and skips the reload when no category is selected.
        /// </summary>
        public Synelin.Abstractions.ICommandBase CmdCategoryUnselect
        {
            get
            {
                return new HDCommand((o) =>
                {
                    if (SelectedCategory != null)
                    {
                        SelectedCategory.IsSelected = false;
                        SelectedCategory = null;
                        GetTopRatedRestaurantsAPI(RestaurantType.All);
                    }

                });
            }
        }

        public Synelin.Abstractions.ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(async () =>
                {
                    // Sends the value 0 to the view; the action has no awaits.
                    SendValueToXaml(0);
                });
            }
        }

        public Synelin.Abstractions.ICommandBase CmdSearchLocation
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The push is not awaited, so the command returns before navigation completes.
                    NavigationService.PushAsync<SearchAddressPageViewModel>(SearchAddressFor.OnlyGetAddress);
                });
            }
        }

        public Synelin.Abstractions.ICommandBase CmdMerchantSelected
        {
            get
            {
                return new HDCommand((o) =>
                {
                    // The merchant id is stored before the push, so Settings already holds this
                    // restaurant's id when navigation starts.
                    Settings.MerchantId = ((Restaurant)o).restnCookId;
                    NavigationService.PushAsync<RestaurantDetailPageViewModel>(new StoreCategoryModel() { SelectedRestaurant = (Restaurant)o });
                });
            }
        }

        public Synelin.Abstractions.ICommandBase CmdRestaurantSearch
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The tab is switched to Search first, then the current search text is sent as
                    // the message payload.
                    LocalEvent.ChangedTabIndex(SideMenuOption.Search);
                    MessagingCenter.Send("MyApp", NotificarionCenter.SearchRestaurantText, TxtRestSearch);
                });
            }
        }

        public Synelin.Abstractions.ICommandBase CmdRefresh
        {
            get
            {
                return new HDCommand(() =>
                {
                    // Reloads all four service-fed sections with the current mode. Offers are not
                    // part of this refresh.
                    IsRefreshing = true;

                    SearchPage.IsRefreshData = true;
                    GetBanners();
                    GetTopRatedRestaurantsAPI(ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
                    GetFavouriteListAPI(ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
                    GetBuisnessCategory(ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
                    IsRefreshing = false;
                });
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Generation number for the banner carousel. The first display sets it to 1 and a later
        /// one to 2. At its next tick, the timer holding 1 sees 1 ≠ 2 and returns false, which
        /// stops it.
        /// </summary>
        int BannerTimer;
        /// <summary>
        /// Six IsBusy placeholders are shown while the request runs. On no network the method
        /// returns from inside the try, so the visibility and timer step at the end is skipped and
        /// the placeholders stay.
        /// </summary>
        public async void GetBanners()
        {
            try
            {
                IsBannerAvailable = false;

                LstBanner = new List<Banner>(){new Banner(){IsBusy = true}, new Banner(){IsBusy = true},
                 new Banner(){IsBusy = true},  new Banner(){IsBusy = true}, new Banner(){IsBusy = true},
                 new Banner(){IsBusy = true}};

                if (AppData.IsNetworkReachable())
                {
                    var bannerRes = await bannerService.GetHomeBanner(new BannerRequsetModel() { latitude = AppData.GetLat().ToString(), longitude = AppData.GetLong().ToString() });
                    // A null response and a false status are handled alike: the section ends up
                    // with an empty list and is hidden below.
                    if (bannerRes == null)
                    {
                        LstBanner = new List<Banner>();
                    }
                    else if (!bannerRes.status)
                    {
                        LstBanner = new List<Banner>();
                    }
                    else
                    {
                        IsBannerAvailable = true;
                        LstBanner = bannerRes.data;
                        // The page indicator shows only for two or more banners. A null list makes
                        // the lifted comparison false.
                        IsshowIndicator = LstBanner?.Count > 1;
                        IsBusy = false;
                    }
                }
                else
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
            }
            catch (Exception ex)
            {
                // As for a failed response, the placeholders give way to an empty list.
                LstBanner = new List<Banner>();
            }
            // Reached after success, a failed response or an exception, but not after the
            // no-network return.
            if (LstBanner == null || LstBanner.Count == 0)
            {
                IsShowBannerView = false;
            }
            else
            {
                // Resetting to 0 keeps the index inside the new list before the timer starts
                // moving it.
                CurrentPosition = 0;
                IsShowBannerView = true;
                // The timer callback runs every 5 seconds and keeps running while it returns true.
                // It returns false once the banner view is hidden, the list is null or a later
                // load has started its own timer, so only one timer turns the carousel.
                int timer = ++BannerTimer;
                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    if (timer == BannerTimer && IsShowBannerView && LstBanner != null)
                    {
                        // With three banners the position goes 0, 1, 2, then wraps back to 0.
                        if (CurrentPosition == LstBanner.Count - 1)
                        {
                            CurrentPosition = 0;
                        }
                        else
                        {
                            CurrentPosition = CurrentPosition + 1;
                        }
                    }
                    else
                        return false;
                    // Keeps ticking only while the banner view stays visible.
                    return IsShowBannerView;
                });
            }
        }

        /// <summary>
        /// Five placeholders stand in while loading. On no network it returns early, so
        /// ManageBuisnnessCategories does not run and the placeholders and height stay as they
        /// were.
        /// </summary>
        public async void GetBuisnessCategory(RestaurantType restaurantType)
        {
            try
            {
                IsBuisnessCategoryAvailable = false;
                LstCategoty = new List<BuisnessCategory>(){new BuisnessCategory(){IsBusy = true}, new BuisnessCategory(){IsBusy = true},
                 new BuisnessCategory(){IsBusy = true},  new BuisnessCategory(){IsBusy = true}, new BuisnessCategory(){IsBusy = true}};

                if (AppData.IsNetworkReachable())
                {
                    // The request carries the customer, coordinates, restaurant type, page size
                    // and page 1 from GetBussinessCategoryRequestModel.
                    var lstCatOfRest = await categoryService.GetBussinessCategory(GetBussinessCategoryRequestModel(restaurantType));
                    if (lstCatOfRest == null)
                    {
                        LstCategoty = new List<BuisnessCategory>();
                    }
                    else if (!lstCatOfRest.status)
                    {
                        LstCategoty = new List<BuisnessCategory>();
                    }
                    else
                    {
                        // Set true here, but ManageBuisnnessCategories recomputes it from the list
                        // count right after.
                        IsBuisnessCategoryList = true;
                        LstCategoty = lstCatOfRest.data;
                        IsBusy = false;
                    }
                }
                else
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
            }
            catch (Exception ex)
            {
            }
            ManageBuisnnessCategories();
        }

        /// <summary>
        /// A null or empty list collapses the section to height 0. Any items restore the initial
        /// 320 height.
        /// </summary>
        public void ManageBuisnnessCategories()
        {
            if (LstCategoty == null || LstCategoty.Count == 0)
            {
                CategoryViewHight = 0;
                IsBuisnessCategoryList = false;
            }
            else
            {
                CategoryViewHight = 320;
                IsBuisnessCategoryList = true;
            }
        }

        /// <summary>
        /// Two placeholders are shown while loading. The no-restaurants view appears on a null
        /// response, a false status or an exception. A successful response clears it even if its
        /// data is empty.
        /// </summary>
        public async void GetTopRatedRestaurantsAPI(RestaurantType restaurantType)
        {
            try
            {
                IsTopRatedRestaurantsAvailable = false;
                // IsShowNoRestView is also cleared when GetFavouriteListAPI starts, so both
                // loaders write this one flag.
                IsShowNoRestView = false;
                LstRatedRestaurants = new List<Restaurant>(){new Restaurant(){IsBusy = true}, new Restaurant(){IsBusy = true}};

                if (AppData.IsNetworkReachable())
                {
                    // The request carries the selected category's id, or an empty string when none
                    // is selected.
                    var lstTopRest = await homeService.GetTopRatedRestaurants(GetTopRatedRestaurantsReqModel(restaurantType));
                    if (lstTopRest == null)
                    {
                        LstRatedRestaurants = new List<Restaurant>();
                        IsShowNoRestView = true;
                    }
                    else if (!lstTopRest.status)
                    {
                        LstRatedRestaurants = new List<Restaurant>();
                        IsShowNoRestView = true;
                    }
                    else
                    {
                        IsTopRatedRestaurantsAvailable = true;
                        IsShowNoRestView = false;
                        LstRatedRestaurants = lstTopRest.data;
                        IsBusy = false;
                    }
                }
                else
                {
                    // With no network the placeholders remain and the no-restaurants view stays
                    // hidden.
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                }
            }
            catch (Exception ex)
            {
                LstRatedRestaurants = new List<Restaurant>();
                IsShowNoRestView = true;
            }
        }

        /// <summary>
        /// Three placeholders are shown while loading. A successful response supplies its nested
        /// cooknRests collection, and an exception sets the list to null. The no-network path
        /// returns before ManageFavourite runs.
        /// </summary>
        public async void GetFavouriteListAPI(RestaurantType restaurantType)
        {
            try
            {
                IswishList = false;
                IsShowNoRestView = false;
                LstFavourite = new ObservableCollection<Restaurant>(){new Restaurant(){IsBusy = true}, new Restaurant(){IsBusy = true},
                new Restaurant(){IsBusy = true} };

                if (AppData.IsNetworkReachable())
                {
                    var lstFavouriteRest = await wishService.GetFavourite(GetFavouriteReqModel(restaurantType));
                    if (lstFavouriteRest == null)
                    {
                        LstFavourite = new ObservableCollection<Restaurant>();
                    }
                    else if (!lstFavouriteRest.status)
                    {
                        LstFavourite = new ObservableCollection<Restaurant>();
                    }
                    else
                    {
                        IswishList = true;
                        // The service's collection instance is used directly, so later Add and
                        // Remove calls change it in place.
                        LstFavourite = lstFavouriteRest.data.cooknRests;
                        IsBusy = false;
                    }
                }
                else
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
            }
            catch (Exception ex)
            {
                LstFavourite = null;
            }

            // Sizes the favourites section from whatever list the steps above left.
            ManageFavourite();
        }

        /// <summary>
        /// Updates LstFavourite in place from the toggle response instead of reloading the list.
        /// The loading indicator is shown only after the network check, so the no-network return
        /// has nothing to hide.
        /// </summary>
        public async void AddRemoveFavouriteAPI(Restaurant AddremoveWish, int value)
        {
            try
            {
                if (AppData.IsNetworkReachable())
                {
                    NavigationService.ShowLoading(CommonMessage.Loading_Msg);

                    WishModel wishModel = await wishService.GetAddRemoveFavourite(new WishRequest() { customerId = Settings.LoggedDetail.userID, merchantId = AddremoveWish.restnCookId });
                    // On a null response or a false status the lists are left unchanged, and the
                    // loading indicator is still hidden below.
                    if (wishModel != null && wishModel.status)
                    {
                        IswishList = true;
                        // Favourites not loaded yet, or lost to a failed load, start as an empty
                        // list.
                        LstFavourite = LstFavourite ?? new ObservableCollection<Restaurant>();
                        // Value 1 follows the server's result. Any other value takes the removal
                        // branch whatever the server reports.
                        if (value == 1)
                        {
                            if (wishModel.data.isRemoved)
                            {
                                // Looks up by restnCookId because the passed object may be a
                                // different instance from the one held in LstFavourite. If no
                                // match is found, Remove gets null and changes nothing.
                                var removeObj = LstFavourite.ToList().Find(a => a.restnCookId == AddremoveWish.restnCookId);
                                LstFavourite.Remove(removeObj);
                                AddremoveWish.isInFavorite = false;
                            }
                            else
                            {
                                AddremoveWish.isInFavorite = true;
                                // The same instance the command received is added, so its
                                // isInFavorite flag is shared with the list it came from.
                                LstFavourite.Add(AddremoveWish);
                            }
                        }
                        else
                        {
                            // This Remove matches the passed object by Equals, unlike the id
                            // lookup used for value 1.
                            LstFavourite.Remove(AddremoveWish);

                            // Clears the flag on the matching top-rated entry, found by id, so
                            // that list shows the removal too.
                            var res = LstRatedRestaurants.Find(a => a.restnCookId == AddremoveWish.restnCookId);
                            if (res != null)
                            {
                                res.isInFavorite = false;
                            }
                        }
                    }
                }
                else
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
            }
            catch (Exception ex)
            {
            }
            // Runs after success, a failed response or an exception, so the indicator never stays
            // on after a shown request.
            NavigationService.HideLoading();
            // Recomputes visibility, so the section reappears after a first favourite is added or
            // collapses after the last is removed.
            ManageFavourite();
        }

        /// <summary>
        /// A null or empty list hides the section at height 0. Otherwise it is shown at 250.
        /// </summary>
        public void ManageFavourite()
        {
            if (LstFavourite == null || LstFavourite.Count == 0)
            {
                Isfavourites = false;
                FavHeight = 0;
            }
            else
            {
                Isfavourites = true;
                FavHeight = 250;
            }
        }

        /// <summary>
        /// Loads offers through wishService with getMerchantOffer set to true. A null response
        /// gives an empty list and a common error message. Any non-null response is used whatever
        /// its status, with null data read as an empty list.
        /// </summary>
        public async void GetOffers(RestaurantType restaurantType)
        {
            try
            {
                // Resets the section to its shown state first, so the three placeholders are
                // visible while loading.
                OffHeight = 320;
                IsOfferList = true;
                IsOfferAvailable = false;
                ListOffers = new List<Restaurant>(){new Restaurant(){IsBusy = true}, new Restaurant(){IsBusy = true},
                    new Restaurant(){IsBusy = true} };

                if (AppData.IsNetworkReachable())
                {
                    var lstOfferRest = await wishService.GetOffers(GetOffersTopRatedRestaurantsReqModel(restaurantType));
                    if (lstOfferRest == null)
                    {
                        ListOffers = new List<Restaurant>();
                        NavigationService.ShowMessage("", CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                    }
                    else
                    {
                        if (lstOfferRest.data == null)
                        {
                            ListOffers = new List<Restaurant>();
                        }
                        else
                        {
                            ListOffers = lstOfferRest.data;
                        }
                        IsBusy = false;
                    }
                }
                else
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
            }
            catch (Exception ex)
            {
            }
            // Skipped on the no-network return, which leaves the placeholders in place.
            ManageOffers();
        }

        /// <summary>
        /// Clears the offers height and both flags for a null or empty list. Otherwise it restores
        /// the 320 height and sets both flags.
        /// </summary>
        public void ManageOffers()
        {
            if (ListOffers == null || ListOffers.Count == 0)
            {
                OffHeight = 0;
                IsOfferList = false;
                IsOfferAvailable = false;
            }
            else
            {
                OffHeight = 320;
                IsOfferList = true;
                IsOfferAvailable = true;
            }
        }

        /// <summary>
        /// Always requests page 1 of AppData.PAGE_SIZE categories around the current coordinates.
        /// </summary>
        public BussinessCategoryRequestModel GetBussinessCategoryRequestModel(RestaurantType restaurantType)
        {
            BussinessCategoryRequestModel bussinessCategory = new BussinessCategoryRequestModel();
            bussinessCategory.customerId = Settings.LoggedDetail.userID;
            bussinessCategory.latPos = AppData.GetLat();
            bussinessCategory.longPos = AppData.GetLong();
            // The enum's numeric value is what the request carries.
            bussinessCategory.restType = (int)restaurantType;
            bussinessCategory.pageSize = AppData.PAGE_SIZE;
            bussinessCategory.pageIndex = 1;
            return bussinessCategory;
        }

        /// <summary>
        /// A selected category with id 7 is sent as "7", and no selection as an empty string.
        /// Search text is always empty here.
        /// </summary>
        public RestaurantsRequestModel GetTopRatedRestaurantsReqModel(RestaurantType restaurantType)
        {
            RestaurantsRequestModel RestRequestModel = new RestaurantsRequestModel();
            RestRequestModel.CustomerId = Settings.LoggedDetail.userID;
            RestRequestModel.latPos = AppData.GetLat();
            RestRequestModel.longPos = AppData.GetLong();
            RestRequestModel.splitSize = Settings.SplitSize;
            RestRequestModel.endItemCount = Settings.EndItemCount;
            RestRequestModel.restType = (int)restaurantType;
            RestRequestModel.skipLocationSearch = false;
            RestRequestModel.merchantCategoryIds = (SelectedCategory == null) ? "" : SelectedCategory.id.ToString();
            RestRequestModel.searchValue = "";
            RestRequestModel.getMerchantOffer = false;
            return RestRequestModel;
        }

        /// <summary>
        /// Identical to GetTopRatedRestaurantsReqModel except getMerchantOffer is true.
        /// </summary>
        public RestaurantsRequestModel GetOffersTopRatedRestaurantsReqModel(RestaurantType restaurantType)
        {
            RestaurantsRequestModel RestRequestModel = new RestaurantsRequestModel();
            RestRequestModel.CustomerId = Settings.LoggedDetail.userID;
            RestRequestModel.latPos = AppData.GetLat();
            RestRequestModel.longPos = AppData.GetLong();
            RestRequestModel.splitSize = Settings.SplitSize;
            RestRequestModel.endItemCount = Settings.EndItemCount;
            RestRequestModel.restType = (int)restaurantType;
            RestRequestModel.skipLocationSearch = false;
            RestRequestModel.merchantCategoryIds = (SelectedCategory == null) ? "" : SelectedCategory.id.ToString();
            RestRequestModel.searchValue = "";
            RestRequestModel.getMerchantOffer = true;
            return RestRequestModel;
        }

        /// <summary>
        /// Requests page 0 of favourites, while the category request uses page 1.
        /// </summary>
        public WishRequest GetFavouriteReqModel(RestaurantType restaurantType)
        {
            WishRequest wishRequest = new WishRequest();
            wishRequest.customerId = Settings.LoggedDetail.userID;
            wishRequest.pageIndex = 0;
            wishRequest.pageSize = AppData.PAGE_SIZE;
            return wishRequest;
        }

        /// <summary>
        /// Checks the network, syncs the location, then reads the address whatever the sync
        /// returned. A failed sync shows the location popup with a close handler attached.
        /// </summary>
        public async Task GetCurrentLocation()
        {
            try
            {

                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                var res = await AppData.SyncCurrentLocation();
                CurrentAddress = await AppData.GetCurrentAddress();
                if (!res)
                {
                    LocationErrorPopup.Instance.OnPopUpClosed += Instance_OnPopUpClosed;
                    // The popup title comes from a local resource key.
                    LocationErrorPopup.Instance.ShowMessage(AppData.GetStringFromLocalResource("NB.APP.LocationPopup.Title"));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Button index 1 opens address search. Any other index only closes the popup.
        /// </summary>
        private void Instance_OnPopUpClosed(int buttonIndex)
        {
            if (buttonIndex == 1)
            {
                NavigationService.PushAsync<SearchAddressPageViewModel>(SearchAddressFor.OnlyGetAddress);
            }
           // Detaching on every close keeps the shared popup instance from calling this handler
           // again on later popups.
           LocationErrorPopup.Instance.OnPopUpClosed -= Instance_OnPopUpClosed;
        }

        /// <summary>
        /// Created together on the first VersionCheck and reused on every later call.
        /// </summary>
        Synelin.ViewModel.Home.VersionAlertPopupPageViewModel versionAlertPopupPageViewModel;

        Synelin.View.Home.VersionAlertPopupPage versionAlertPopupPage;

        /// <summary>
        /// Pushes the version alert popup each time it is called. The cancel button is shown only
        /// when the update is not forced.
        /// </summary>
        public async void VersionCheck()
        {
            if (versionAlertPopupPageViewModel == null)
            {
                versionAlertPopupPageViewModel = new Home.VersionAlertPopupPageViewModel();
                versionAlertPopupPage = new Synelin.View.Home.VersionAlertPopupPage(versionAlertPopupPageViewModel);
            }
            // Push Popup
            versionAlertPopupPageViewModel.IsShowCancelButton = !Settings.VersionInfo.isNeedToForceFullyAppUpdate;
            // Pushes the same page instance on every call.
            await PopupNavigation.Instance.PushAsync(versionAlertPopupPage);
        }

        #endregion
    }
}
