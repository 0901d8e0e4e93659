/*
 * Sets up the app's first page and shared services. The constructor loads the XAML resources, sets
 * platform and size resources, loads local strings before any page is built, and then picks the
 * intro or the tab page. OnStart refreshes the version information and the phone's location, while
 * OnResume refreshes only the location. RegisterDependencies puts one instance of each service and
 * a factory for each view model into Splat, plus a resolver from view-model types to pages, and
 * must run before any page or navigation resolves them. LocalEvent carries cart-value and
 * tab-change notices through static events to whoever subscribes.
 */
using System;
using System.Threading.Tasks;

using Splat;
using Synelin.Abstractions;
using Synelin.Dependencies;
using QuanoTec.Service.Category;
using QuanoTec.Service.Home;
using Synelin.Navigation;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Category;
using Synelin.Service.Abstractions.Favourite;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.Service.Abstractions.Product;
using Synelin.Service.Abstractions.Review;
using Synelin.Service.Abstractions.User;
using Synelin.Service.Abstractions.Version;
using Synelin.Service.Abstractions.Wallet;
using Synelin.Service.Address;
using Synelin.Service.Favourite;
using Synelin.Service.Home;
using Synelin.Service.Order;
using Synelin.Service.PaymentCheckout;
using Synelin.Service.Product;
using Synelin.Service.Review;
using Synelin.Service.User;
using Synelin.Service.Version;
using Synelin.Service.Wallet;
using Synelin.ViewModel;
using Synelin.Services;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Synelin
{
    public partial class App : Application
    {
        /// <summary>
        /// Created when the type is first used and also registered as the Splat constant in
        /// RegisterDependencies, so OnStart and the view models that ask for IVersionInfoService
        /// share this one object.
        /// </summary>
        private static IVersionInfoService versionInfo = new VersionInfoService();
        /// <summary>
        /// Shared in the same way: the registered INavigationService is this instance, so every
        /// view model gets the same navigation object.
        /// </summary>
        private static INavigationService navigationService = new NavigationService();

        /// <summary>
        /// The first run, or a phone with no user yet, starts on the intro (which makes the guest
        /// user); otherwise on the tab page.
        /// </summary>
        public App()
        {
            // Loads the XAML-declared resources; the reads of Resources below, such as
            // CurrencyCode, depend on this running first.
            InitializeComponent();
            // Bool resources for XAML to branch on; on a platform that is neither iOS nor Android
            // both are false.
            Resources["IsiOS"] = Device.RuntimePlatform == Device.iOS;
            Resources["IsAndroid"] = Device.RuntimePlatform == Device.Android;
            // The d suffix stores these as doubles rather than ints, so they can be used where
            // sizes are doubles.
            Resources["NavigationBarHeight"] = 56d;
            Resources["RatingViewWidth"] = 90d;
            // Copies the currency code from the XAML resources into a static constant; a missing
            // key or a non-string value fails here, inside the constructor.
            Data.Base.Constants.CurrencyCode = (string)Resources["CurrencyCode"];
            // The pages take their texts when they are built, so the backend's strings come first.
            Task.Run(Helpers.AppData.LoadLocalStringResources).Wait();
            // Either condition is enough for the intro: a first run, or no stored login detail
            // even after earlier runs. Both branches put a NavigationPage at the root, so pages
            // can be pushed from whichever page the app starts on.
            if (Helpers.Settings.IsOpenFirstTime || Helpers.Settings.LoggedDetail == null)
                MainPage = new NavigationPage(new View.IntroPage());
            else
                SetMainPage();
        }

        /// <summary>
        /// The tab page in a NavigationPage, on which the app's pages are pushed.
        /// </summary>
        public static void SetMainPage() => Current.MainPage = new NavigationPage(new View.Home.CustomTabbarPage());

        /// <summary>
        /// Takes from the backend the version information, and the phone's position.
        /// </summary>
        protected override async void OnStart()
        {
            // If the call returns null, or a response whose data is null, the stored VersionInfo
            // is kept, so a bad response never clears the cached value. An exception from the call
            // ends OnStart here, before the location sync.
            Helpers.Settings.VersionInfo = (await versionInfo.GetVersionInfo(new Data.Version.VersionRequestModel { deviceOStype = Device.RuntimePlatform }))?.data ?? Helpers.Settings.VersionInfo;
            // Runs after the version request has finished, because it is awaited in sequence.
            await SyncLocationInBackground();
        }

        /// <summary>
        /// On resume only the location is refreshed; the version information is fetched again only
        /// when the app starts.
        /// </summary>
        protected override async void OnResume()
        {
            await SyncLocationInBackground();
        }

        /// <summary>
        /// Registers with Splat the navigation, the view resolver, the services and the view
        /// models, as the pages and navigation resolve them.
        /// </summary>
        public static void RegisterDependencies()
        {
            // The mutable locator is used for registration; the lookups inside the factories below
            // use Locator.Current.
            var services = Locator.CurrentMutable;
            // The two static fields are registered under their interface types, so OnStart and the
            // view models use the same instances.
            services.RegisterConstant(navigationService, typeof(INavigationService));
            services.RegisterConstant(versionInfo, typeof(IVersionInfoService));
            // Each service is a single constant, shared by every view model that asks for its
            // interface.
            services.RegisterConstant<IUserService>(new UserService());
            services.RegisterConstant<IHomeService>(new HomeService());
            services.RegisterConstant<IBannerService>(new BannerService());
            services.RegisterConstant<ICategoryService>(new CategoryService());
            services.RegisterConstant<IWishService>(new WishService());
            services.RegisterConstant<IOrderService>(new OrderService());
            services.RegisterConstant<IProductService>(new ProductService());
            services.RegisterConstant<IReviewService>(new ReviewService());
            services.RegisterConstant<IPaymentCheckoutService>(new PaymentCheckoutService());
            services.RegisterConstant<IWalletService>(new WalletService());
            services.RegisterConstant<IAddressService>(new AddressService());
            // A local helper used inside the factories. Because each lookup runs only when a view
            // model is requested, services only need to be registered before a view model is
            // resolved, not before this line.
            T Get<T>() => Locator.Current.GetService<T>();
            // Register, unlike RegisterConstant, stores a factory, so each resolve builds a new
            // view model with the current service constants.
            services.Register(() => new AccountInformationPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new AddNewAddressPageViewModel(Get<INavigationService>(), Get<IAddressService>()));
            services.Register(() => new AgentRatingReviewViewModel(Get<INavigationService>(), Get<IReviewService>()));
            services.Register(() => new AddNewCardPageViewModel(Get<INavigationService>(), Get<IPaymentCheckoutService>()));
            services.Register(() => new CartPageViewModel(Get<INavigationService>(), Get<IOrderService>(), Get<IAddressService>()));
            services.Register(() => new CustomTabbarPageViewModel(Get<INavigationService>()));
            services.Register(() => new ChangePasswordPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new CommonContentPageViewModel(Get<INavigationService>(), Get<IVersionInfoService>()));
            services.Register(() => new DeliveryAddressPageViewModel(Get<INavigationService>(), Get<IAddressService>()));
            services.Register(() => new ForgotPasswordPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            // Takes five services; the factory gets each one by its interface when the view model
            // is built.
            services.Register(() => new HomePageViewModel(Get<INavigationService>(), Get<IBannerService>(), Get<IHomeService>(), Get<ICategoryService>(), Get<IWishService>()));
            services.Register(() => new IntroPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new LiveTrackingPageViewModel(Get<INavigationService>(), Get<IOrderService>(), Get<IAddressService>()));
            services.Register(() => new LoginPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new ManageCardPageViewModel(Get<INavigationService>(), Get<IPaymentCheckoutService>()));
            services.Register(() => new MyFavouritePageViewModel(Get<INavigationService>(), Get<IWishService>()));
            services.Register(() => new MyOrderHistoryPageViewModel(Get<INavigationService>(), Get<IOrderService>(), Get<IReviewService>()));
            services.Register(() => new ProductRatingPageViewModel(Get<INavigationService>(), Get<IReviewService>()));
            services.Register(() => new TrackOrderPageViewModel(Get<INavigationService>(), Get<IOrderService>()));
            services.Register(() => new NoLoginPageViewModel(Get<INavigationService>()));
            services.Register(() => new PaymentPageViewModel(Get<INavigationService>(), Get<IOrderService>(), Get<IPaymentCheckoutService>(), Get<IWalletService>()));
            services.Register(() => new PaymentSuccessfullPageViewModel(Get<INavigationService>()));
            services.Register(() => new ProductDetailPageViewModel(Get<INavigationService>(), Get<IProductService>(), Get<IOrderService>()));
            // Takes seven services, the most of any view model here.
            services.Register(() => new RestaurantDetailPageViewModel(Get<INavigationService>(), Get<IHomeService>(), Get<IBannerService>(), Get<ICategoryService>(), Get<IProductService>(), Get<IWishService>(), Get<IReviewService>()));
            services.Register(() => new SearchAddressMapPageViewModel(Get<INavigationService>(), Get<IAddressService>()));
            services.Register(() => new SearchAddressPageViewModel(Get<INavigationService>(), Get<IAddressService>()));
            services.Register(() => new SearchPageViewModel(Get<INavigationService>(), Get<IHomeService>(), Get<IProductService>()));
            services.Register(() => new SlideMenuPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new SignupPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new SignupVerificationPageViewModel(Get<INavigationService>(), Get<IUserService>()));
            services.Register(() => new WalletPageViewModel(Get<INavigationService>(), Get<IWalletService>()));
            // The fluent Register calls map each view-model type to a factory for its page, so
            // navigating by view-model type can build the matching page. ChangePasswordPage is the
            // only page here given constructor arguments, null and MenuType.navmenu.
            services.RegisterConstant<IViewResolver>(new ViewResolver()
                .Register<AddNewAddressPageViewModel>(() => new View.MyAccount.AddNewAddressPage())
                .Register<AgentRatingReviewViewModel>(() => new View.Rating.AgentRatingReview())
                .Register<AddNewCardPageViewModel>(() => new View.MyAccount.AddNewCardPage())
                .Register<ChangePasswordPageViewModel>(() => new View.MyAccount.ChangePasswordPage(null, View.Home.MenuType.navmenu))
                .Register<CommonContentPageViewModel>(() => new View.Common.CommonContentPage())
                .Register<DeliveryAddressPageViewModel>(() => new View.MyAccount.DeliveryAddressPage())
                .Register<ForgotPasswordPageViewModel>(() => new View.MyAccount.ForgotPasswordPage())
                .Register<LiveTrackingPageViewModel>(() => new View.LiveTracking.LiveTrackingPage())
                .Register<LoginPageViewModel>(() => new View.LoginSignup.LoginPage())
                .Register<ProductRatingPageViewModel>(() => new View.RatingReview.ProductRatingPage())
                .Register<TrackOrderPageViewModel>(() => new View.MyAccount.MyOrder.TrackOrderPage())
                .Register<PaymentPageViewModel>(() => new View.CheckOut.PaymentPage())
                .Register<PaymentSuccessfullPageViewModel>(() => new View.CheckOut.PaymentSuccessfullPage())
                .Register<ProductDetailPageViewModel>(() => new View.Product.ProductDetailPage())
                .Register<RestaurantDetailPageViewModel>(() => new View.Merchant.RestaurantDetailPage())
                .Register<SearchAddressMapPageViewModel>(() => new View.MyAccount.SearchAddressMapPage())
                .Register<SearchAddressPageViewModel>(() => new View.MyAccount.SearchAddressPage())
                .Register<SignupPageViewModel>(() => new View.LoginSignup.SignupPage())
                .Register<SignupVerificationPageViewModel>(() => new View.LoginSignup.SignupVerificationPage()));
        }

        /// <summary>
        /// Contains no await, so it runs to the end synchronously and returns an already-completed
        /// task. The callers' awaits therefore do not wait for the location sync itself.
        /// </summary>
        async Task SyncLocationInBackground()
        {
            // The empty catch swallows any exception from the reachability check or from queueing,
            // so OnStart and OnResume carry on.
            try
            {
                // With no network the sync is skipped and is not retried until the next start or
                // resume.
                if (Helpers.AppData.IsNetworkReachable())
                {
                    // The sync is only queued to the UI thread, so this method returns before it
                    // runs and the catch does not cover errors thrown inside it.
                    Device.BeginInvokeOnMainThread(() => { Helpers.AppData.SyncCurrentLocation(); });
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Static events let code raise a notice without holding a reference to the page that handles
    /// it. A handler stays subscribed, and its target stays referenced, until it is removed.
    /// </summary>
    public static class LocalEvent
    {
        /// <summary>
        /// The cart value is passed to handlers as a string.
        /// </summary>
        public delegate void CartValueUpdate(string value);

        public static event CartValueUpdate OnCartValueUpdate;

        /// <summary>
        /// Raises the cart event synchronously on the caller's thread with the given value.
        /// </summary>
        public static void CartValueUpdated(string value)
        {
            // With no handler subscribed (no tab page yet) the update is simply not raised.
            OnCartValueUpdate?.Invoke(value);
        }

        /// <summary>
        /// Carries the side-menu option that the tab page should switch to.
        /// </summary>
        public delegate void ChangeTabIndex(Synelin.View.Home.SideMenuOption value);

        public static event ChangeTabIndex OnChangeTabIndex;

        /// <summary>
        /// Raises the tab event synchronously on the caller's thread, like CartValueUpdated.
        /// </summary>
        public static void ChangedTabIndex(Synelin.View.Home.SideMenuOption value)
        {
            // Same rule as the cart event.
            OnChangeTabIndex?.Invoke(value);
        }
    }
}
