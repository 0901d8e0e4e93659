/*
 * Holds the state of one restaurant's page. InitWithNavParam takes the restaurant and an optional
 * preselected category from a StoreCategoryModel and stores the merchant id in Settings. The load
 * methods then fill the banners, categories, restaurant details and products from separate
 * services. Products are grouped by category and ordered like the loaded category list, so
 * GetCategorys must finish before LoadProducts for that order to apply. The page is sent the value
 * 0 when a category is chosen, and again when products load while a category is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QuanoTec.Data.Category;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Home;
using Synelin.Data.Product;
using Synelin.Data.Restaurants;
using Synelin.Data.Review;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Category;
using Synelin.Service.Abstractions.Favourite;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Abstractions.Product;
using Synelin.Service.Abstractions.Review;
using Synelin.View.Merchant;

namespace Synelin.ViewModel
{
    /// <summary>
    /// A restaurant's page: banners, details, menu categories and its products grouped by
    /// category; a product opens ProductDetailPage, a closed restaurant says when it opens.
    /// </summary>
    public class RestaurantDetailPageViewModel : NavigableViewModel
    {
        /// <summary>The products of one menu category, under its name.</summary>
        public class ProductGrpModel : List<Products>
        {
            /// <summary>
            /// The group is itself the list of its products; cateID and name are read-only and
            /// fixed here.
            /// </summary>
            public ProductGrpModel(int cateID, string name, IEnumerable<Products> products) : base(products)
            {
                this.cateID = cateID;
                this.name = name;
            }

            public int cateID { get; }
            public string name { get; }
        }

        readonly IHomeService homeService;
        readonly IBannerService bannerService;
        readonly ICategoryService categoryService;
        readonly IProductService productService;
        readonly IWishService wishService;
        readonly IReviewService reviewService;

        public RestaurantDetailPageViewModel(INavigationService navigationService, IHomeService homeService, IBannerService bannerService, ICategoryService categoryService, IProductService productService, IWishService wishService, IReviewService reviewService) : base(navigationService)
        {
            this.homeService = homeService;
            this.bannerService = bannerService;
            this.categoryService = categoryService;
            this.productService = productService;
            this.wishService = wishService;
            this.reviewService = reviewService;
        }

        #region Properties
        public Restaurant SelectedRestaurant { get; set; }
        public List<Banner> LstBanner { get; set; }
        public int CurrentPosition { get; set; }
        public bool IsShowMerchantImage { get; set; }
        public string TxtMerchantNameTitle { get; set; }
        public string RestProvidText { get; set; }
        public List<Categorys> LstCategoty { get; set; }
        public Categorys SelectedCategory { get; set; }
        public List<ProductGrpModel> LstGrpProducts { get; set; }
        public bool IsRefreshing { get; set; }
        public bool IsWorking { get; set; }
        public bool IsShowNoProdAvai { get; set; }
        public bool IsShowTitle { get; set; } = true;
        public string Title { get; set; }
        public bool IsShowRightButton { get; set; } = true;
        public bool IsBannerAvailable { get; set; }
        public bool IsBuissnessCategoryAvailable { get; set; }
        public bool MerchantDetialAvailable { get; set; }
        public bool IsTimeRunning { get; set; }
        /// <summary>
        /// Read through SelectedRestaurant on each use, so it follows the record that
        /// GetMerchantDetail puts in its place, and it throws while no restaurant is set.
        /// </summary>
        int MerchantId => SelectedRestaurant.restnCookId;
        #endregion

        public override void InitWithNavParam(object navParam)
        {
            var store = (StoreCategoryModel)navParam;
            SelectedRestaurant = store.SelectedRestaurant;
            SelectedCategory = store.SelectedCategory;
            Title = TxtMerchantNameTitle = SelectedRestaurant.cooknRestName;
            // Settings.MerchantId is overwritten with this restaurant's id on every
            // initialisation.
            Settings.MerchantId = MerchantId;
        }

        #region Commands
        public ICommandBase CmdBack => new HDCommand(() => NavigationService.PopAsync());

        public ICommandBase CmdRefresh => new HDCommand(async () =>
        {
            // IsRefreshing brackets the reload for a refresh indicator bound to it. Categories are
            // not fetched again, so the product groups keep the category order already loaded.
            IsRefreshing = true;
            await LoadProducts();
            IsRefreshing = false;
        });

        /// <summary>The list scrolls to the chosen category (value 0 to the page).</summary>
        public ICommandBase CmdCategorySelect => new HDCommand((object o) =>
        {
            // The previous category is null on the first choice when none came with the navigation
            // parameter; clearing it first keeps only one category marked.
            if (SelectedCategory != null)
                SelectedCategory.IsSelected = false;
            SelectedCategory = (Categorys)o;
            SelectedCategory.IsSelected = true;
            SendValueToXaml(0);
        });

        /// <summary>
        /// A product opens its page; while the restaurant is closed it can be seen but not
        /// ordered, and the opening hours are shown.
        /// </summary>
        public ICommandBase CmdProductSelected => new HDCommand(async (object o) =>
        {
            // A static field, so it is set just before the push and holds this restaurant's open
            // state for the product page that follows.
            ProductDetailPageViewModel.IsRestAvailable = SelectedRestaurant.isOpen;
            // The awaited push finishes once the popup is shown, not when it closes, so the
            // product page is pushed straight after it. The popup gets the hours as
            // "openTime-closeTime".
            if (!SelectedRestaurant.isOpen)
                await PopupNavigation.Instance.PushAsync(new RestaurantUnavaliablePopupPage(new RestaurantUnavaliablePopupPageViewModel($"{SelectedRestaurant.openTime}-{SelectedRestaurant.closeTime}")));
            await NavigationService.PushAsync<ProductDetailPageViewModel>(o);
        });

        public ICommandBase Cmdwish => new HDCommand(async () =>
        {
            // Nothing is requested while offline.
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            var reply = await wishService.GetAddRemoveFavourite(new Data.Favourite.WishRequest { customerId = Settings.LoggedDetail.userID, merchantId = MerchantId });
            // A null reply and a status that is false or missing both count as failure; with no
            // message, the toast falls back to the common error text.
            if (reply?.status != true)
            {
                NavigationService.ShowToast(reply?.message ?? CommonMessage.Common_Error_Msg);
                return;
            }
            // isRemoved true means the restaurant left the favourites, hence the negation: an add
            // returns isRemoved false and sets isInFavorite true.
            SelectedRestaurant.isInFavorite = !reply.data.isRemoved;
            // Raised by hand because only a field inside the restaurant object changed, not the
            // property's reference.
            OnPropertyChanged(nameof(SelectedRestaurant));
        });

        /// <summary>
        /// The restaurant's reviews in one message: their count and average, then each review's
        /// customer, stars, text and the restaurant's reply.
        /// </summary>
        public ICommandBase CmdReview => new HDCommand(async () =>
        {
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            // Only the first page of AppData.PAGE_SIZE reviews is fetched, while the count in the
            // message is the server's total, so it can be larger than the number of reviews
            // listed.
            var reply = await reviewService.GetMerchantReviews(new MerchantRatingReviewRequestModel { merchantId = MerchantId, pageIndex = 1, pageSize = AppData.PAGE_SIZE });
            if (reply == null)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                return;
            }
            if (!reply.status)
            {
                NavigationService.ShowMessage("", reply.message, CommonMessage.CommonAcceptButton);
                return;
            }
            var details = reply.data;
            // The average is ratingSum / totalReviews with two decimals: a sum of 14 over 4
            // reviews gives "4 ratings, 3.50 average", and zero reviews shows 0.00 rather than
            // dividing by zero.
            var text = new StringBuilder($"{details.totalReviews} ratings, {(details.totalReviews == 0 ? 0 : (double)details.ratingSum / details.totalReviews):0.00} average");
            // A missing review list counts as empty, so only the header line is shown.
            foreach (var review in details.reviews ?? new List<MerchantRatingReview>())
            {
                // The stars repeat ★ rating times: a rating of 3 gives ★★★.
                text.Append($"\n\n{review.customerName}: {new string('★', review.rating)}\n{review.reviewText}");
                if (!string.IsNullOrEmpty(review.replyText))
                    text.Append($"\nReply: {review.replyText}");
            }
            NavigationService.ShowMessage(SelectedRestaurant.cooknRestName, text.ToString(), CommonMessage.CommonAcceptButton);
        });
        #endregion

        #region Service calls
        public async void GetBanners()
        {
            // The coordinates are sent as invariant-culture strings, so the decimal separator is a
            // dot whatever the phone's language.
            var reply = await bannerService.GetMerchantBanner(new BannerRequsetModel { restncookId = MerchantId, latitude = AppData.Location_Lat.ToString(System.Globalization.CultureInfo.InvariantCulture), longitude = AppData.Location_Long.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            // A null reply, a failed status, null data or an empty list all mean no banners, and
            // the merchant image shows instead.
            IsBannerAvailable = reply?.status == true && reply.data?.Count > 0;
            LstBanner = IsBannerAvailable ? reply.data : null;
            IsShowMerchantImage = !IsBannerAvailable;
        }

        public async Task GetCategorys()
        {
            // Up to 100 categories are asked for, in one page.
            var reply = await categoryService.GetCategory(new CategoryRequestModel { customerId = Settings.LoggedDetail.userID, merchantId = MerchantId, pageIndex = 1, pageSize = 100 });
            IsBuissnessCategoryAvailable = reply?.status == true && reply.data?.Count > 0;
            // On failure the list is empty rather than null.
            LstCategoty = IsBuissnessCategoryAvailable ? reply.data : new List<Categorys>();
        }

        /// <summary>
        /// An async void wrapper: the caller gets no task and cannot await the load or catch its
        /// errors.
        /// </summary>
        public async void GetAllProducts() => await LoadProducts();

        /// <summary>
        /// The products in the order of the menu's categories; the page opens at the category
        /// that it was given, if any.
        /// </summary>
        async Task LoadProducts()
        {
            IsWorking = true;
            // Up to 500 products are asked for, in one page; a null or failed reply becomes an
            // empty list and so the no-products state.
            var reply = await productService.GetAllProducts(new ProductRequestModel { merchantid = MerchantId, custId = Settings.LoggedDetail.userID, page = 1, perPage = 500 });
            var products = reply?.status == true ? reply.data : new List<Products>();
            // The category ids in loaded order. With categories [7, 3], group 7 comes first, then
            // 3, then any other id such as 9 at int.MaxValue. OrderBy is stable, so the unlisted
            // groups keep the order in which they first appear.
            var order = (LstCategoty ?? new List<Categorys>()).Select(c => c.categoryId).ToList();
            LstGrpProducts = products.GroupBy(p => p.categoryId)
                .OrderBy(g => order.Contains(g.Key) ? order.IndexOf(g.Key) : int.MaxValue)
                .Select(g => new ProductGrpModel(g.Key, g.First().categoryName, g)).ToList();
            IsShowNoProdAvai = LstGrpProducts.Count == 0;
            IsWorking = false;
            // The page is only asked to scroll after a load when a category came with the page or
            // has been chosen.
            if (SelectedCategory != null)
                SendValueToXaml(0);
        }

        public async void GetMerchantDetail()
        {
            var reply = await homeService.GetMerchantDetail(new RestaurantsDetailRequestModel { custId = Settings.LoggedDetail.userID, restnCookId = MerchantId, custLat = AppData.Location_Lat, custLong = AppData.Location_Long });
            // Only the first restaurant in the reply is used. On any failure, the restaurant from
            // the navigation parameter stays, and MerchantDetialAvailable stays false.
            var restaurant = reply?.status == true ? reply.data?.FirstOrDefault() : null;
            if (restaurant == null)
                return;
            // Later commands, including the isOpen check on product taps, now act on this detailed
            // record.
            SelectedRestaurant = restaurant;
            MerchantDetialAvailable = true;
            // An open restaurant shows RestOpenTime, and a closed one shows text such as "Closed
            // now · 09:00-22:00" built from openTime and closeTime.
            RestProvidText = restaurant.isOpen ? restaurant.RestOpenTime : $"Closed now · {restaurant.openTime}-{restaurant.closeTime}";
        }
        #endregion
    }
}
