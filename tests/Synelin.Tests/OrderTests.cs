/*
 * Exercises the order history, live tracking and rating flows against the shared backend fixture,
 * driving a text-rendered phone session. Each test first builds a customer through the real
 * services with Customer, which signs up, verifies, stores the user in Settings, adds one default
 * address and checks out single-item orders before reading the history back. The phone is then
 * opened with backend.Show. View-model commands are queued on the main thread through Run so that
 * Settle lets their navigation finish before Screen is read. Elements are tapped or typed into by
 * the numbers that Number and After find in the screen text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using Synelin.Data.Address;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Order;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.User;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// A customer's orders through the order history's view model, as the app resolves it, and
    /// the pages it opens on the phone's screen.
    /// </summary>
    [Collection("Backend")]
    public class OrderTests
    {
        /// <summary>
        /// Supplied by xUnit as the "Backend" collection fixture, so it is shared with the other
        /// classes in that collection, whose tests do not run alongside these and their writes to
        /// the static Settings.
        /// </summary>
        readonly BackendFixture backend;
        /// <summary>
        /// Resolved from Splat when the test class is built, so the service must already be
        /// registered by then.
        /// </summary>
        readonly IOrderService orders = Locator.Current.GetService<IOrderService>();

        public OrderTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A signed-in customer with paid cash orders (delivery unless asked otherwise).</summary>
        OrderHistory[] Customer(string email, bool delivery, int count = 1)
        {
            var users = Locator.Current.GetService<IUserService>();
            // The six-digit random suffix, from 100000 up to 999998, keeps repeated sign-ups in
            // one run from usually sharing a mobile number, while the e-mail stays fixed per test.
            var user = users.SignUp(new UserRequestModel { firstName = "Ola", lastName = "Py", email = email, mobileNo = "44 7933" + new Random().Next(100000, 999999), pswd = "pw1234" }).Result.data;
            // Completes sign-up with the code the fixture reports as last issued for this user ID,
            // and blocks until it is accepted.
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, guestUserId = 1, otp = backend.LastCode(user.userID) }).Wait();
            // These two settings make the app treat this customer as signed in once a phone is
            // shown.
            Settings.LoggedDetail = user;
            Settings.LoggedUserType = LoggedUserType.LoggedUser;
            var addresses = Locator.Current.GetService<IAddressService>();
            addresses.AddAddress(new AddAddressRequestModel { custId = user.userID, address1 = "1 Soho Square", label = "Home", labelId = 1, latPos = "51.5155", longPos = "-0.1321", setAsDefault = true }).Wait();
            // Single throws unless exactly one address comes back, which holds because the account
            // is new and one address was just added.
            int addressId = addresses.GetAllAddress(new AddressRequestModel { customerId = user.userID }).Result.data.Single().id;
            for (int i = 0; i < count; i++)
            {
                // Each pass opens the cart in the requested mode, adds one unit of one product,
                // checks out to the one address and reports a successful payment, so count orders
                // of one line each are placed.
                orders.GetCartDetail(new AddRemoveProductCartRequestModel { customerId = user.userID, isDelivery = delivery, isTakeAway = !delivery }).Wait();
                orders.AddProductToCart(new AddProductToCartRequestModel { customerId = user.userID, productId = 1003, quantity = 1 }).Wait();
                var order = orders.GetCheckoutCartProduct(new CheckoutCartProductRequestModel { customerId = user.userID, isDelivery = delivery, isTakeAway = !delivery, deliveryAddressId = addressId, billingAddressId = addressId }).Result.data;
                orders.PaymentCheckout(new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 4, isSuccess = true }).Wait();
            }
            // Only page one of size ten is read back; the history test places more orders than
            // that and ignores this value.
            return orders.GetOrderHistory(new OrderHistoryRequestModel { customerId = user.userID, pageIndex = 1, pageSize = 10 }).Result.data.ToArray();
        }

        /// <summary>
        /// The action is queued on the main thread rather than called directly, and Settle then
        /// lets it and any navigation it starts finish before the caller inspects the phone.
        /// </summary>
        static void Run(Xamarin.Forms.Platform.Text.Session phone, Action action)
        {
            Device.BeginInvokeOnMainThread(action);
            phone.Settle();
        }

        static T Shown<T>() => (T)Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext;

        [Fact]
        public void HistoryListsTheOrdersPageByPageAndTheReceiptItsLinesAndTotal()
        {
            // Placing PAGE_SIZE + 2 orders makes the history need a second page that holds exactly
            // two more orders.
            Customer("oa@example.com", true, AppData.PAGE_SIZE + 2);
            // With first-run off, the app starts past the intro page that ShellTests shows on a
            // first start.
            Settings.IsOpenFirstTime = false;
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(BackendFixture.StatusStepSeconds * 8));
            using (var phone = backend.Show())
            {
                phone.Execute($"tap {Number(phone.Screen(), "Image icTabOrder")}");
                // Counts distinct order numbers of the form "#SYN-" followed by digits, so an
                // order that appears twice in the screen text is counted once.
                int Listed(string shown) => System.Text.RegularExpressions.Regex.Matches(shown, @"#SYN-\d+").Select(m => m.Value).Distinct().Count();
                // Before any settling, only the first page is listed.
                Assert.Equal(AppData.PAGE_SIZE, Listed(phone.Screen()));
                // The first page's last row has been shown, so the next page follows.
                phone.Settle();
                string screen = phone.Screen();
                Assert.Equal(AppData.PAGE_SIZE + 2, Listed(screen));
                phone.Execute($"tap {Number(screen, "View Receipt")}");
                screen = phone.Screen();
                Assert.Contains("=== ViewOrderReceiptPopupPage", screen);
                Assert.Contains("Spaghetti Carbonara", screen);
                Assert.Contains("Cash on delivery", screen);
                // A next page that brings no reply says so, and is asked for again when the last
                // row shows next time.
                var history = Locator.Current.GetService<MyOrderHistoryPageViewModel>();
                // The first page is loaded on this view model before the load-more calls. The
                // final count of PAGE_SIZE + 2 then shows that the page whose request failed was
                // requested again rather than skipped.
                Run(phone, history.GetHistory);
                // The console length is noted so that ConsoleSince sees only the output of the
                // failing load.
                int console = backend.ConsoleLength;
                // Unreachable's using scope keeps the backend from answering only during the
                // wrapped call.
                using (Unreachable())
                    Run(phone, () => history.LstMyOrder.LoadMoreAsync());
                Assert.Contains("[toast] Something went wrong", backend.ConsoleSince(console));
                Run(phone, () => history.LstMyOrder.LoadMoreAsync());
                Assert.Equal(AppData.PAGE_SIZE + 2, history.LstMyOrder.Count);
            }
        }

        [Fact]
        public void LiveTrackingFollowsTheRiderUntilDeliveredAndPickupHasItsOwnPage()
        {
            var delivery = Customer("ob@example.com", true).Single();
            // The factory gives a blank titled page as the main page, so the command's navigation
            // is pushed onto it.
            using (var phone = backend.Show(() => new ContentPage { Title = "Orders" }))
            {
                var history = Locator.Current.GetService<MyOrderHistoryPageViewModel>();
                Run(phone, () => history.CmdTrackOrder.Execute(delivery));
                Assert.Contains("=== LiveTrackingPage", phone.Screen());
                var map = (Controls.ExtendedGoogleMap)Application.Current.MainPage.Navigation.NavigationStack.Last().FindByName("map");
                // Pin 0 is the rider. The remaining pins are expected to be the restaurant and
                // then the customer, in that order.
                Assert.Equal(new[] { "Luigi's Trattoria", "Ola" }, map.Pins.Skip(1).Select(p => p.Label));
                var atRestaurant = map.Pins[0].Position;
                // The rider is polled every 10 seconds; by then the order is delivered.
                phone.Execute("wait 11");
                // After the poll, the rider's pin sits on the last pin, the customer's, and has
                // left where it started.
                Assert.Equal(map.Pins.Last().Position, map.Pins[0].Position);
                Assert.NotEqual(atRestaurant, map.Pins[0].Position);
                // The head's push stand-in hands the backend's status changes to the page.
                Run(phone, Synelin.Droid.PushNotificationService.Start);
                phone.Execute("wait 4");
                string screen = phone.Screen();
                Assert.Contains("=== OrderSummaryPopupPage", screen);
                Assert.Contains("Spaghetti Carbonara", screen);
            }
            // With delivery false, the orders are placed as take-away, and the track command then
            // opens the order page instead of the live map.
            var pickup = Customer("oc@example.com", false).Single();
            using (var phone = backend.Show(() => new ContentPage { Title = "Orders" }))
            {
                var history = Locator.Current.GetService<MyOrderHistoryPageViewModel>();
                Run(phone, () => history.CmdTrackOrder.Execute(pickup));
                string screen = phone.Screen();
                Assert.Contains("=== TrackOrderPage", screen);
                Assert.Contains(pickup.orderNumber, screen);
                Assert.Contains("Spaghetti Carbonara", screen);
            }
        }

        [Fact]
        public void CourierRestaurantAndItemsAreRatedOnceEachWithStarsOrSkip()
        {
            var order = Customer("od@example.com", true).Single();
            var restaurant = Locator.Current.GetService<Service.Abstractions.Home.IHomeService>().GetMerchantDetail(new Data.Restaurants.RestaurantsDetailRequestModel { restnCookId = 1 }).Result.data.Single();
            // The count before rating lets the end of the test check that exactly one restaurant
            // rating was added.
            int ratings = restaurant.ratingCount;
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(BackendFixture.StatusStepSeconds * 8));
            using (var phone = backend.Show(() => new ContentPage { Title = "Orders" }))
            {
                var history = Locator.Current.GetService<MyOrderHistoryPageViewModel>();
                Run(phone, () => history.CmdRate.Execute(order));
                Assert.Contains("Rate the delivery", phone.Screen());
                phone.Execute($"tap {Number(phone.Screen(), "Skip")}");
                string screen = phone.Screen();
                Assert.Contains("Rate the restaurant", screen);
                phone.Execute($"tap {Number(screen, "RatingView")} 0.9");
                phone.Execute($"type {Number(phone.Screen(), "Tell us more")} Lovely pasta");
                phone.Execute($"tap {Number(phone.Screen(), "Submit & Continue")}");
                Assert.Contains("=== ProductRatingPage", phone.Screen());
                phone.Execute("back");
                int console = backend.ConsoleLength;
                // Submitting the restaurant step a second time is refused with a toast, so the
                // merchant review is stored once.
                phone.Execute($"tap {Number(phone.Screen(), "Submit & Continue")}");
                Assert.Contains("[toast] Review already given to merchant", backend.ConsoleSince(console));
                phone.Execute("back");
                phone.Execute("back");
                // Reopening the flow, SUBMIT with no stars chosen raises an alert, and once stars
                // are set the flow ends back on the Orders page.
                Run(phone, () => history.CmdRate.Execute(order));
                phone.Execute($"tap {Number(phone.Screen(), "SUBMIT")}");
                Assert.Contains("[alert] : Please choose how many stars", phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"tap {Number(phone.Screen(), "RatingView")} 0.7");
                phone.Execute($"tap {Number(phone.Screen(), "SUBMIT")}");
                Assert.Contains("=== ContentPage - Orders", phone.Screen());
                // The review shows from the rating line of the restaurant's page.
                Run(phone, () => Locator.Current.GetService<Abstractions.INavigationService>().PushAsync<RestaurantDetailPageViewModel>(new Data.Restaurants.StoreCategoryModel { SelectedRestaurant = restaurant }));
                phone.Execute($"tap {Number(phone.Screen(), " ratings")}");
                Assert.Contains("Ola: ★★★★★\nLovely pasta", phone.Screen());
            }
            var review = System.Threading.Tasks.Task.Run(() => Locator.Current.GetService<Service.Abstractions.Review.IReviewService>().GetReviewDetailForProduct(new TrackOrderRequestModel { customerId = Settings.LoggedDetail.userID, orderId = order.orderId })).Result.data.Single();
            // Courier, restaurant and every item must each have a recorded review after the two
            // passes.
            Assert.True(review.isAgentReviewFound && review.isMerchantReviewFound && review.products.All(p => p.isItemReviewFound));
            // The rating count grew by one, not two, so the refused second submit added nothing.
            Assert.Equal(ratings + 1, Locator.Current.GetService<Service.Abstractions.Home.IHomeService>().GetMerchantDetail(new Data.Restaurants.RestaurantsDetailRequestModel { restnCookId = 1 }).Result.data.Single().ratingCount);
        }
    }
}
