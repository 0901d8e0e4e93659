/*
 * UI tests that open a guest's phone session on a restaurant's page and drive it by tapping
 * numbered screen elements or by running view-model commands on the main thread, then check the
 * rendered screen text, the view models' lists or the cart the order service reports. Restaurant
 * is the shared entry point: it creates a guest, loads the restaurant, pushes its page and settles
 * before any test reads the screen. Settings.LoggedDetail and AppData are static and overwritten
 * by each test, which is why the class sits in the "Backend" xUnit collection, whose tests never
 * run in parallel with each other.
 */
using System;
using System.Linq;
using Splat;
using Synelin.Abstractions;
using Synelin.Data.Order;
using Synelin.Data.Product;
using Synelin.Data.Restaurants;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.User;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// A restaurant's page and its products on the phone's screen, reached as the app reaches them.
    /// </summary>
    [Collection("Backend")]
    public class BrowseTests
    {
        readonly BackendFixture backend;
        /// <summary>
        /// Resolved once per test instance, in a field initializer that runs before the constructor
        /// body.
        /// </summary>
        readonly IOrderService orders = Locator.Current.GetService<IOrderService>();

        public BrowseTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A guest's phone showing the restaurant's page.</summary>
        Xamarin.Forms.Platform.Text.Session Restaurant(int id)
        {
            // A fresh guest per call, so favourites and cart lines from other tests do not show up
            // on this guest's screens.
            Settings.LoggedDetail = Locator.Current.GetService<IUserService>().CreateGuestUser(new CreateGuestUserRequestModel()).Result.data;
            // Single throws unless the detail request returns exactly one restaurant for the id.
            var restaurant = Locator.Current.GetService<IHomeService>().GetMerchantDetail(new RestaurantsDetailRequestModel { restnCookId = id }).Result.data.Single();
            var phone = backend.Show(() => new ContentPage { Title = "Home" });
            // The push is queued on the main thread, and Settle runs before the session is
            // returned, so callers read the screen after the page has been pushed.
            Device.BeginInvokeOnMainThread(() => Locator.Current.GetService<INavigationService>().PushAsync<RestaurantDetailPageViewModel>(new StoreCategoryModel { SelectedRestaurant = restaurant }));
            phone.Settle();
            return phone;
        }

        [Fact]
        public void RestaurantListsItsMenuAndIsMadeAFavourite()
        {
            using (var phone = Restaurant(1))
            {
                string screen = phone.Screen();
                Assert.Contains("=== RestaurantDetailPage", screen);
                foreach (var text in new[] { "\"Pizza\"", "\"Pasta\"", "\"Drinks\"", "Margherita", "Spaghetti Carbonara", "Cola" })
                    Assert.Contains(text, screen);
                // Requires the "Pasta" heading to appear after the first "Pepperoni" on screen; if
                // "Pepperoni" were absent, IndexOf would give -1 and the outer IndexOf would throw
                // ArgumentOutOfRangeException instead of failing the assertion.
                Assert.True(screen.IndexOf("\"Pasta\"", screen.IndexOf("Pepperoni")) > 0);
                phone.Execute($"tap {Number(screen, "Image icFavouriteWhite")}");
                Assert.Contains("Image icFavouriteSelected", phone.Screen());
                // The screen is read again because the tap above changed it, and the numbers
                // Number finds come from the text it is given.
                phone.Execute($"tap {Number(phone.Screen(), "Margherita")}");
                Assert.Contains("=== ProductDetailPage", phone.Screen());
            }
        }

        [Fact]
        public void ProductOfAnotherRestaurantReplacesTheCartOnContinue()
        {
            using (var phone = Restaurant(2))
            {
                int guest = Settings.LoggedDetail.userID;
                // Puts product 1002 in the guest's cart through the service, then adds a product
                // from restaurant 2 through the screen; the alert asserted below is raised by this
                // mix of restaurants.
                System.Threading.Tasks.Task.Run(() => orders.AddProductToCart(new AddProductToCartRequestModel { customerId = guest, productId = 1002, quantity = 1 })).Wait();
                phone.Execute($"tap {Number(phone.Screen(), "Salmon Nigiri")}");
                phone.Execute($"tap {Number(phone.Screen(), "Add to cart")}");
                string screen = phone.Screen();
                Assert.Contains("[alert]", screen);
                phone.Execute("answer Continue");
                // After "Continue", the cart must hold only product 2001; the earlier product 1002
                // has to be gone.
                var cart = System.Threading.Tasks.Task.Run(() => orders.GetCartDetail(new AddRemoveProductCartRequestModel { customerId = guest, isDelivery = true })).Result;
                Assert.Equal(2001, cart.data.cartProducts.Single().productId);
            }
        }

        [Fact]
        public void SearchFindsRestaurantsAndItemsByTextAndNothingForGibberish()
        {
            Settings.LoggedDetail = Locator.Current.GetService<IUserService>().CreateGuestUser(new CreateGuestUserRequestModel()).Result.data;
            // Delivery mode is set before any search runs.
            AppData.IsDeliveryModeSelected = true;
            using (var phone = backend.Show(() => new ContentPage { Title = "Home" }))
            {
                var search = Locator.Current.GetService<SearchPageViewModel>();
                void Search(string text)
                {
                    // The search is driven by the same MessagingCenter message the search box
                    // sends, with text as the query; Settle lets the results load before the
                    // assertions read the view model.
                    Device.BeginInvokeOnMainThread(() => MessagingCenter.Send("MyApp", NotificarionCenter.SearchRestaurantText, text));
                    phone.Settle();
                }
                Search("japanese");
                Assert.Equal(new[] { "Tokyo Bento" }, search.LstRatedRestaurants.Select(r => r.cooknRestName));
                // Switches the results to items, so the following searches fill LstProducts rather
                // than the restaurant list.
                Device.BeginInvokeOnMainThread(() => search.CmdItems.Execute(null));
                Search("salmon");
                Assert.Equal(new[] { "Salmon Nigiri" }, search.LstProducts.Select(p => p.itemName));
                Search("qwxzk");
                Assert.True(search.IsShowNoProdAvai);
                // A search with no match leaves LstProducts null, not empty, and raises the
                // no-products flag.
                Assert.Null(search.LstProducts);
                // Clearing the box lists every item; the restaurants, found for other text, follow the box.
                Device.BeginInvokeOnMainThread(() => search.CmdClearSearch.Execute(null));
                phone.Settle();
                Assert.True(search.LstProducts.Count > 1);
                // Switching back to restaurants must list more than one, because the restaurant
                // results follow the cleared box.
                Device.BeginInvokeOnMainThread(() => search.CmdMerchant.Execute(null));
                phone.Settle();
                Assert.True(search.LstRatedRestaurants.Count > 1);
            }
        }

        [Fact]
        public void FavouritesListShowsTheFavouredAndDropsTheUnfavoured()
        {
            using (var phone = Restaurant(2))
            {
                // The guest's only favourite is restaurant 2, so the list below must name exactly
                // that restaurant.
                phone.Execute($"tap {Number(phone.Screen(), "Image icFavouriteWhite")}");
                var favourites = Locator.Current.GetService<MyFavouritePageViewModel>();
                // GetFavouriteListAPI is passed as an Action and run on the main thread like a
                // page load.
                Device.BeginInvokeOnMainThread(favourites.GetFavouriteListAPI);
                phone.Settle();
                Assert.Equal(new[] { "Tokyo Bento" }, favourites.LstFavourite.Select(r => r.cooknRestName));
                var tokyo = favourites.LstFavourite.Single();
                // CmdwishFav on an already-favoured restaurant removes it, leaving the list empty.
                Device.BeginInvokeOnMainThread(() => favourites.CmdwishFav.Execute(tokyo));
                phone.Settle();
                Assert.Empty(favourites.LstFavourite);
                Assert.True(favourites.IswishListAvailable);
                // Home takes a favourite before its own list has loaded.
                var home = Locator.Current.GetService<HomePageViewModel>();
                Device.BeginInvokeOnMainThread(() => home.Cmdwish.Execute(tokyo));
                phone.Settle();
                Assert.Equal(new[] { "Tokyo Bento" }, home.LstFavourite.Select(r => r.cooknRestName));
            }
        }

        [Fact]
        public void ClosedRestaurantShowsItsHoursAndTakesNoOrder()
        {
            // Restaurant 4 is closed, so tapping one of its products opens the unavailable popup
            // with the opening hours.
            using (var phone = Restaurant(4))
            {
                phone.Execute($"tap {Number(phone.Screen(), "Dan Dan Noodles")}");
                string screen = phone.Screen();
                Assert.Contains("=== RestaurantUnavaliablePopupPage", screen);
                Assert.Contains("18:00-23:30", screen);
                // Closing the popup still leads on to the product's detail page.
                phone.Execute($"tap {Number(screen, "Image icCloseB")}");
                Assert.Contains("=== ProductDetailPage", phone.Screen());
            }
        }
    }
}
